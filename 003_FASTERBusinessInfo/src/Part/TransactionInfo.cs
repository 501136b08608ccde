/*
 * Loads one inventory transaction row for a part into a read-only CSLA object, and answers
 * quantity questions about a part through CSLA command objects. Each public static factory checks
 * CanGetObject, wraps its arguments in a private serializable criteria object and calls
 * DataPortal.Fetch. DataPortal.Fetch picks the private DataPortal_Fetch overload whose parameter
 * type matches that criteria. Each overload runs a stored procedure, copies the first returned row
 * into the registered properties through Fetch, and throws DataPortalException when no row comes
 * back. The static command methods run a nested command through DataPortal.Execute and read their
 * answers from the command instance it returns.
 */
using System;
using System.Security;
using Csla;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// A read-only copy of the <see cref="Transaction"/> object.
    /// </summary>
    [Serializable]
    public class TransactionInfo : ReadOnlyBase<TransactionInfo>
    {
        #region Properties

        #region Object Properties

        /// <summary>
        /// Each registered PropertyInfo is the CSLA storage key for one field. Fetch writes it with
        /// LoadProperty and the matching getter reads it back with GetProperty, so a new field
        /// needs its registration, getter and LoadProperty line in Fetch kept in step.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(p => p.TransactionID);
        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(p => p.TransactionDate);
        private static readonly PropertyInfo<int> InventoryTransactionTypeIDProperty = RegisterProperty<int>(p => p.InventoryTransactionTypeID);
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(p => p.PartID);
        private static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(p => p.ReferenceID);
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(p => p.Qty);
        private static readonly PropertyInfo<decimal> QtyLeftProperty = RegisterProperty<decimal>(p => p.QtyLeft);
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(p => p.UnitCost);
        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(p => p.Shipping);
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(p => p.TaxCost);
        private static readonly PropertyInfo<int> InOutStatusProperty = RegisterProperty<int>(p => p.InOutStatus);
        /// <summary>
        /// The two transaction links are nullable, and Fetch reads them with GetNullableInt32, so a
        /// row without a linked transaction yields null rather than a number.
        /// </summary>
        private static readonly PropertyInfo<int?> ReferenceTransactionIDProperty = RegisterProperty<int?>(p => p.ReferenceTransactionID);
        private static readonly PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(p => p.ReceiptTransactionID);
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(p => p.CreatedUserID);
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(p => p.CreatedDate);
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(p => p.ModifiedUserID);
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(p => p.ModifiedDate);

        private static readonly PropertyInfo<CostingMethodType> CostingMethodProperty = RegisterProperty<CostingMethodType>(p => p.CostingMethod);

        #endregion

        /// <summary>
        /// Gets the Transaction ID value.
        /// </summary>
        public int TransactionID
        {
            get { return GetProperty<int>(TransactionIDProperty); }
        }

        /// <summary>
        /// Gets the Transaction Date value.
        /// </summary>
        public DateTime TransactionDate
        {
            // The value is not returned as loaded: Fetch stores the reader's DateTime unchanged,
            // and every read passes it through Function.ToLocalTime, as CreatedDate and
            // ModifiedDate also do.
            get { return Function.ToLocalTime(GetProperty<DateTime>(TransactionDateProperty)); }
        }

        /// <summary>
        /// Gets the Inventory Transaction Type ID value.
        /// </summary>
        public int InventoryTransactionTypeID
        {
            get { return GetProperty<int>(InventoryTransactionTypeIDProperty); }
        }

        /// <summary>
        /// Gets the Part ID value.
        /// </summary>
        public int PartID
        {
            get { return GetProperty<int>(PartIDProperty); }
        }

        /// <summary>
        /// Gets the Reference ID value.
        /// </summary>
        public int ReferenceID
        {
            get { return GetProperty<int>(ReferenceIDProperty); }
        }

        /// <summary>
        /// Gets the Qty value.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty<decimal>(QtyProperty); }
        }

        /// <summary>
        /// Gets the Qty Left value.
        /// </summary>
        public decimal QtyLeft
        {
            get { return GetProperty<decimal>(QtyLeftProperty); }
        }

        /// <summary>
        /// Gets the Unit Cost value.
        /// </summary>
        public decimal UnitCost
        {
            get { return GetProperty<decimal>(UnitCostProperty); }
        }

        /// <summary>
        /// Gets the Shipping value.
        /// </summary>
        public decimal Shipping
        {
            get { return GetProperty<decimal>(ShippingProperty); }
        }

        /// <summary>
        /// Gets the Tax Cost value.
        /// </summary>
        public decimal TaxCost
        {
            get { return GetProperty<decimal>(TaxCostProperty); }
        }

        /// <summary>
        /// Gets the In Out Status value.
        /// </summary>
        public int InOutStatus
        {
            get { return GetProperty<int>(InOutStatusProperty); }
        }

        /// <summary>
        /// Gets the Reference Transaction ID value.
        /// </summary>
        public int? ReferenceTransactionID
        {
            get { return GetProperty<int?>(ReferenceTransactionIDProperty); }
        }

        /// <summary>
        /// Gets the Receipt Transaction ID value.
        /// </summary>
        public int? ReceiptTransactionID
        {
            get { return GetProperty<int?>(ReceiptTransactionIDProperty); }
        }

        /// <summary>
        /// Gets the Created User ID value.
        /// </summary>
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Created Date value.
        /// </summary>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(CreatedDateProperty)); }
        }

        /// <summary>
        /// Gets the Modified User ID value.
        /// </summary>
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
        }

        /// <summary>
        /// Gets the Modified Date value.
        /// </summary>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty<DateTime>(ModifiedDateProperty)); }
        }

        /// <summary>
        /// Gets the Costing Method value.
        /// </summary>
        public CostingMethodType CostingMethod
        {
            get { return GetProperty<CostingMethodType>(CostingMethodProperty); }
        }
    
        #endregion
        
        #region Factory Methods

        public static TransactionInfo GetInfo(int transactionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(transactionID);
        }

        /// <summary>
        /// Takes the costing method as a plain int, unlike GetReceiveInTransactionInfo, which takes
        /// the enum and casts it. The fetch adds the IN status itself, so callers choose only the
        /// part and the costing method.
        /// </summary>
        public static TransactionInfo GetInTransactionInfo(int partID, int costingMethod)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new InTransactionCriteria(partID, costingMethod));
        }

        /// <summary>
        /// Passes a transaction type so that DataPortal_Fetch(LastInTransactionCriteria) can take
        /// its MovingAverage branch. Any other type value falls into the application-setting branch
        /// there and is not sent.
        /// </summary>
        public static TransactionInfo GetLastMovingAverageTransactionInfo(int partID, int inventoryTransactionType)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new LastInTransactionCriteria(partID, inventoryTransactionType));
        }

        /// <summary>
        /// Uses the one-argument LastInTransactionCriteria constructor, which leaves
        /// InventoryTransactionType at 0. The fetch therefore decides the type filter from the
        /// PartDefaultCostingMethod setting, unless MovingAverage equals 0.
        /// </summary>
        public static TransactionInfo GetLastInTransactionInfo(int partID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new LastInTransactionCriteria(partID));
        } 

        public static TransactionInfo GetLastInTransactionInfo(int partID, bool isQtyLeft)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new LastInTransactionIncludingZeroQtyLeftCriteria(partID, isQtyLeft));
        }

        /// <summary>
        /// Uses the separate Inventory.ReceiveInTransactionGet procedure. It sends the costing
        /// method enum cast to int together with the given transaction type ID, always with the IN
        /// status.
        /// </summary>
        public static TransactionInfo GetReceiveInTransactionInfo(int partID, CostingMethodType costingMethod, int inventoryTransactionTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new ReceiveInTransactionCriteria(partID, (int)costingMethod, inventoryTransactionTypeID));
        }

        /// <summary>
        /// Looks up the row for a part, reference and transaction type. Its fetch is the only one
        /// marked Transactional, so this read runs inside a TransactionScope.
        /// </summary>
        public static TransactionInfo GetTransactionInfo(int partsID, int referenceID, int inventoryTransactionTypeID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "TransactionInfo"));

            return DataPortal.Fetch<TransactionInfo>(new TransactionCriteria(partsID, referenceID, inventoryTransactionTypeID));
        }

        #endregion


        #region Factory Methods

        /// <summary>
        /// Private so that instances come only from the factories through the DataPortal, or from
        /// the internal reader constructor.
        /// </summary>
        private TransactionInfo() { /* require use of factory methods */ }

        /// <summary>
        /// Builds an instance from a reader that the caller has already advanced to a row. Fetch
        /// reads the current row and never calls Read itself, so the caller must call Read first.
        /// </summary>
        internal TransactionInfo(NullableDataReader dr)
        {
            Fetch(dr);
        }

        /// <summary>
        /// Determines whether the current user can retrieve the requested object.
        /// </summary>
        /// <returns><value>true</value> if the user is allowed to retrieve the object.</returns>
        public static bool CanGetObject()
        {
            // Returns true, so no factory is refused. Each of the seven factories calls this same
            // check, so a role check added here would apply to all of them at once.
            return true;
        }

        /// <summary>
        /// DataPortal calls this for GetInfo. The using blocks dispose the reader, then the
        /// command, then the connection manager, in reverse order of creation, also when Fetch or
        /// the throw below leaves early.
        /// </summary>
        private void DataPortal_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_TransactionID", criteria));

                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        // Only the first row is used, and any further rows are ignored. An empty
                        // result raises DataPortalException with this object attached, instead of
                        // returning an object full of default values.
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }

            }
        }

        /// <summary>
        /// Sends the part, a fixed IN status and the caller's costing method to the shared
        /// Inventory.TransactionGet procedure. When several rows match, the procedure's ordering
        /// decides which one is first.
        /// </summary>
        private void DataPortal_Fetch(InTransactionCriteria inTransactionCriteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", inTransactionCriteria.PartID));
                    // InOutStatus is fixed to IN here and in the other part-based lookups, apart
                    // from the TransactionCriteria one.
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_CostingMethod", inTransactionCriteria.CostingMethod));

                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Works like the IN lookup, but the costing method is fixed to MethodB and the caller's
        /// IsQtyLeft flag is added, so this criteria carries no costing input at all.
        /// </summary>
        private void DataPortal_Fetch(LastInTransactionIncludingZeroQtyLeftCriteria inTransactionCriteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", inTransactionCriteria.PartID));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_CostingMethod", (int)CostingMethodType.MethodB));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_IsQtyLeft", inTransactionCriteria.IsQtyLeft));

                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Serves both GetLastInTransactionInfo(int) and GetLastMovingAverageTransactionInfo. The
        /// first four parameters are fixed apart from the part, and the fifth, the transaction type
        /// filter, is added only in some cases.
        /// </summary>
        private void DataPortal_Fetch(LastInTransactionCriteria criteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", criteria.PartID));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_CostingMethod", (int)CostingMethodType.MethodB));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_IsQtyLeft", false));

                    // Example: GetLastMovingAverageTransactionInfo(7,
                    // (int)InventoryTransactionType.MovingAverage) matches here and sends that
                    // type. Any other type value goes to the else branch, where the caller's value
                    // is never sent, so the caller's type is forwarded only when it is
                    // MovingAverage.
                    if (criteria.InventoryTransactionType == (int)InventoryTransactionType.MovingAverage)
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionType));
                    else
                    {
                        // Reads the PartDefaultCostingMethod application setting on every call.
                        // When it is not MethodC, the lookup is narrowed to PartReceive_Add. When
                        // it is MethodC, no type parameter is sent at all. A setting value that
                        // Convert.ToInt32 cannot convert throws here, before the query runs.
                        if (Convert.ToInt32(Application.FieldConfiguration.ApplicationSettingsInfo.GetInfo(ApplicationSetting.PartDefaultCostingMethod).Value) != (int)CostingMethodType.MethodC)
                            cwrapper.Parameters.Add(cmd.CreateParameter("@p_InventoryTransactionTypeID", (int)InventoryTransactionType.PartReceive_Add));
                    }

                    // As in the other fetches, an empty result throws DataPortalException rather
                    // than returning null; one example is no PartReceive_Add row when the setting
                    // narrows the type. InTransactionIsExists gives a yes/no answer with the same
                    // parameters, minus any type filter.
                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Unlike the other criteria fetches, this one calls Inventory.ReceiveInTransactionGet. It
        /// sends all three criteria values plus the fixed IN status, and it handles an empty result
        /// the same way.
        /// </summary>
        private void DataPortal_Fetch(ReceiveInTransactionCriteria receiveInTransactionCriteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.ReceiveInTransactionGet"))
                {
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", receiveInTransactionCriteria.PartID));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_CostingMethod", receiveInTransactionCriteria.CostingMethod));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InventoryTransactionTypeID", receiveInTransactionCriteria.InventoryTransactionTypeID));

                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }

            }
        }

        /// <summary>
        /// CSLA runs this fetch inside a System.Transactions TransactionScope, with
        /// GlobalConstants.TRANSACTION_TIMEOUT as its timeout and no explicit isolation level.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(TransactionCriteria transactionCriteria)
        {
            using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // No InOutStatus or costing method is sent on this path, unlike the part-based
                    // lookups. Part, reference and transaction type together select the row.
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", transactionCriteria.PartID));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_ReferenceID", transactionCriteria.ReferenceID));
                    cwrapper.Parameters.Add(cmd.CreateParameter("@p_InventoryTransactionTypeID", transactionCriteria.InventoryTransactionTypeID));

                    using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                    {
                        if (dr.Read())
                            Fetch(dr);
                        else
                            throw new DataPortalException(ExceptionResources.TransactionInfoGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the reader's current row into the registered properties with LoadProperty, which
        /// sets values directly without CSLA property rules or authorization checks. Every column
        /// named here must be in the result set of each procedure that feeds this method, including
        /// Inventory.ReceiveInTransactionGet.
        /// </summary>
        private void Fetch(NullableDataReader dr)
        {
            LoadProperty(TransactionIDProperty, dr.GetInt32("TransactionID"));
            LoadProperty(TransactionDateProperty, dr.GetDateTime("TransactionDate"));
            LoadProperty(InventoryTransactionTypeIDProperty, dr.GetInt32("InventoryTransactionTypeID"));
            LoadProperty(PartIDProperty, dr.GetInt32("PartID"));
            LoadProperty(ReferenceIDProperty, dr.GetInt32("ReferenceID"));
            LoadProperty(QtyProperty, dr.GetDecimal("Qty"));
            LoadProperty(QtyLeftProperty, dr.GetDecimal("QtyLeft"));
            LoadProperty(UnitCostProperty, dr.GetDecimal("UnitCost"));
            LoadProperty(ShippingProperty, dr.GetDecimal("Shipping"));
            LoadProperty(TaxCostProperty, dr.GetDecimal("TaxCost"));
            LoadProperty(InOutStatusProperty, dr.GetInt32("InOutStatus"));
            LoadProperty(ReferenceTransactionIDProperty, dr.GetNullableInt32("ReferenceTransactionID"));
            LoadProperty(ReceiptTransactionIDProperty, dr.GetNullableInt32("ReceiptTransactionID"));
            LoadProperty(CreatedUserIDProperty, dr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, dr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, dr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, dr.GetDateTime("ModifiedDate"));
        }


        /// <summary>
        /// The criteria classes are Serializable because DataPortal may carry them to a remote
        /// server. Each criteria type selects one DataPortal_Fetch overload, so two factories that
        /// share a criteria class reach the same fetch.
        /// </summary>
        [Serializable()]
        private class InTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _costingMethod;

            public InTransactionCriteria(int partID, int costingMethod)
            {
                this._partID = partID;
                this._costingMethod = costingMethod;
            }

            public int PartID
            {
                get { return this._partID; }
            }

            public int CostingMethod
            {
                get { return this._costingMethod; }
            }
        }
        /// <summary>
        /// Carries the part and the IsQtyLeft flag; its fetch supplies the IN status and MethodB
        /// itself.
        /// </summary>
        [Serializable()]
        private class LastInTransactionIncludingZeroQtyLeftCriteria
        {
            private readonly int _partID;
            private readonly bool _isQtyLeft;


            public LastInTransactionIncludingZeroQtyLeftCriteria(int partID, bool isQtyLeft)
            {
                this._partID = partID;
                this._isQtyLeft = isQtyLeft;
            }

            public int PartID
            {
                get { return this._partID; }
            }
            public bool IsQtyLeft
            {
                get { return this._isQtyLeft; }
            }
        }
        [Serializable()]
        private class LastInTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _inventoryTransactionType;

            /// <summary>
            /// With this constructor, _inventoryTransactionType keeps its default of 0, and the
            /// fetch compares that against MovingAverage.
            /// </summary>
            public LastInTransactionCriteria(int partID)
            {
                this._partID = partID;
            }


            public LastInTransactionCriteria(int partID, int inventoryTransactionType)
            {
                this._partID = partID;
                this._inventoryTransactionType = inventoryTransactionType;
            }

            public int PartID
            {
                get { return this._partID; }
            }
            public int InventoryTransactionType
            {
                get { return this._inventoryTransactionType; }
            }
        }
        /// <summary>
        /// Keeps the costing method as an int; GetReceiveInTransactionInfo converts the enum before
        /// constructing it.
        /// </summary>
        [Serializable()]
        private class ReceiveInTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _costingMethod;
            private readonly int _inventoryTransactionTypeID;

            public ReceiveInTransactionCriteria(int partID, int costingMethod, int inventoryTransactionTypeID)
            {
                this._partID = partID;
                this._costingMethod = costingMethod;
                this._inventoryTransactionTypeID = inventoryTransactionTypeID;
            }

            public int PartID
            {
                get { return this._partID; }
            }

            public int CostingMethod
            {
                get { return this._costingMethod; }
            }

            public int InventoryTransactionTypeID
            {
                get { return this._inventoryTransactionTypeID; }
            }
        }
        [Serializable()]
        private class TransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly int _inventoryTransactionTypeID;

            public TransactionCriteria(int partID, int referenceID, int inventoryTransactionTypeID)
            {
                this._partID = partID;
                this._referenceID = referenceID;
                this._inventoryTransactionTypeID = inventoryTransactionTypeID;
            }

            public int PartID
            {
                get { return this._partID; }
            }

            public int ReferenceID
            {
                get { return this._referenceID; }
            }

            public int InventoryTransactionTypeID
            {
                get { return this._inventoryTransactionTypeID; }
            }
        }

        #endregion


        #region Command Methods

        /// <summary>
        /// DataPortal.Execute returns the executed command, which is a different instance when the
        /// portal runs remotely. The quantity is therefore read from the returned object, not from
        /// the one passed in.
        /// </summary>
        public static decimal GetPurchasedQty(int partID)
        {
            return DataPortal.Execute<GetPurchasedQtyCommand>(new GetPurchasedQtyCommand(partID)).PurchasedQty;
        }

        /// <summary>
        /// Follows the same pattern as GetPurchasedQty, using Inventory.TransactionIssuedQtyGet. A
        /// null scalar yields 0.
        /// </summary>
        public static decimal GetIssuedQty(int partID)
        {
            return DataPortal.Execute<GetIssuedQtyCommand>(new GetIssuedQtyCommand(partID)).IssuedQty;
        }

        /// <summary>
        /// Fills all seven ref arguments from one call to Inventory.TransactionQtyGet and returns
        /// whether a row was found. With no row, the result is false and every ref argument is
        /// overwritten with 0, because the command's fields keep their defaults and are copied
        /// unconditionally. Example: a caller passing availableQty = 5 for a part with no row gets
        /// false and availableQty = 0.
        /// </summary>
        public static bool GetTransactionQty(int partID, ref decimal purchasedQty, ref decimal orderedQty, ref decimal receivedQty, ref decimal issuedQty, ref decimal availableQty, ref decimal returnQty, ref decimal fillQty)
        {
            GetTransactionQtyCommand command = DataPortal.Execute<GetTransactionQtyCommand>(new GetTransactionQtyCommand(partID));

            purchasedQty = command.PurchasedQty;
            orderedQty = command.OrderedQty;
            receivedQty = command.ReceivedQty;
            issuedQty = command.IssuedQty;
            availableQty = command.AvailableQty;
            returnQty = command.ReturnQty;
            fillQty = command.FillQty;

            return command.Result;
        }

        /// <summary>
        /// Same as the overload above, plus transferQty from the TransferQty column. Both overloads
        /// run the same command, so TransferQty is read from the database even when the shorter
        /// overload discards it.
        /// </summary>
        public static bool GetTransactionQty(int partID, ref decimal purchasedQty, ref decimal orderedQty, ref decimal receivedQty, ref decimal issuedQty, ref decimal availableQty, ref decimal returnQty, ref decimal fillQty, ref decimal transferQty)
        {
            GetTransactionQtyCommand command = DataPortal.Execute<GetTransactionQtyCommand>(new GetTransactionQtyCommand(partID));

            purchasedQty = command.PurchasedQty;
            orderedQty = command.OrderedQty;
            receivedQty = command.ReceivedQty;
            issuedQty = command.IssuedQty;
            availableQty = command.AvailableQty;
            returnQty = command.ReturnQty;
            fillQty = command.FillQty;
            transferQty = command.TransferQty;

            return command.Result;
        }

        /// <summary>
        /// Returns true when the procedure yields at least one row for the part with the IN status,
        /// MethodB and IsQtyLeft false. These are the parameters GetLastInTransactionInfo(int)
        /// sends, minus any transaction type filter. No row means false rather than an exception.
        /// </summary>
        public static bool InTransactionIsExists(int partID)
        {
            return DataPortal.Execute<InTransactionIsExistsCommand>(new InTransactionIsExistsCommand(partID)).Result;
        }

        /// <summary>
        /// DataPortal_Execute runs on the data portal side. The part ID travels in, and the scalar
        /// total travels back inside the serialized command.
        /// </summary>
        [Serializable()]
        private class GetPurchasedQtyCommand : Csla.CommandBase<GetPurchasedQtyCommand>
        {
            readonly int _partID;
            private decimal _purchasedQty;

            public decimal PurchasedQty
            {
                get { return this._purchasedQty; }
            }

            public GetPurchasedQtyCommand(int partID)
            {
                this._partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionPurchasedQtyGet"))
                    {
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", this._partID));

                        var result = cwrapper.ExecuteScalar();

                        // A null scalar leaves _purchasedQty at 0. The unboxing cast requires the
                        // procedure to return a decimal; a boxed int or other numeric type would
                        // throw InvalidCastException.
                        if (result != null)
                            this._purchasedQty = (decimal)result;
                    }
                }
            }

        }

        [Serializable()]
        private class GetIssuedQtyCommand : Csla.CommandBase<GetIssuedQtyCommand>
        {
            readonly int _partID;
            private decimal _issuedQty;

            public decimal IssuedQty
            {
                get { return this._issuedQty; }
            }

            public GetIssuedQtyCommand(int partID)
            {
                this._partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionIssuedQtyGet"))
                    {
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", this._partID));

                        var result = cwrapper.ExecuteScalar();

                        // Uses the same null handling and decimal unboxing rule as
                        // GetPurchasedQtyCommand.
                        if (result != null)
                            this._issuedQty = (decimal)result;
                    }
                }
            }
        }

        /// <summary>
        /// Holds all eight quantities read from one row plus a found flag. The fields start at 0
        /// and false and keep those values when the procedure returns no row.
        /// </summary>
        [Serializable()]
        private class GetTransactionQtyCommand : Csla.CommandBase<GetTransactionQtyCommand>
        {
            readonly int _partID;
            private bool _result;

            private decimal _purchasedQty;
            private decimal _orderedQty;
            private decimal _receivedQty;
            private decimal _issuedQty;
            private decimal _availableQty;
            private decimal _returnQty;
            private decimal _fillQty;
            private decimal _transferQty;


            public bool Result
            {
                get { return _result; }
            }
            public decimal PurchasedQty
            {
                get { return this._purchasedQty; }
            }

            public decimal OrderedQty
            {
                get { return this._orderedQty; }
            }

            public decimal ReceivedQty
            {
                get { return this._receivedQty; }
            }

            public decimal IssuedQty
            {
                get { return this._issuedQty; }
            }

            public decimal AvailableQty
            {
                get { return this._availableQty; }
            }

            public decimal ReturnQty
            {
                get { return this._returnQty; }
            }

            public decimal FillQty
            {
                get { return this._fillQty; }
            }

            public decimal TransferQty
            {
                get { return this._transferQty; }
            }


            public GetTransactionQtyCommand(int partID)
            {
                this._partID = partID;
            }

            /// <summary>
            /// Unlike the fetches, an empty result here is not an error; it only leaves _result
            /// false.
            /// </summary>
            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionQtyGet"))
                    {
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", this._partID));

                        using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                        {

                            // Only the first row is read, and _result becomes true only after
                            // every column has been copied. A true result therefore means all
                            // eight values came from that row.
                            if (dr.Read())
                            {
                                _purchasedQty = dr.GetDecimal("PurchasedQty");
                                _orderedQty = dr.GetDecimal("OrderedQty");
                                _receivedQty = dr.GetDecimal("ReceivedQty");
                                _issuedQty = dr.GetDecimal("IssuedQty");
                                _availableQty = dr.GetDecimal("AvailableQty");
                                _returnQty = dr.GetDecimal("ReturnQty");
                                _fillQty = dr.GetDecimal("FillQty");
                                _transferQty = dr.GetDecimal("TransferQty");
                                this._result = true;
                            }
                        }
                    }
                }
            }
        }

        [Serializable()]
        private class InTransactionIsExistsCommand : Csla.CommandBase<InTransactionIsExistsCommand>
        {
            readonly int _partID;
            private bool _result;

            public bool Result
            {
                get { return _result; }
            }

            public InTransactionIsExistsCommand(int partID)
            {
                this._partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (ZennotiaConnectionManager cmd = ZennotiaConnectionManager.GetMultiTennantManager(null))
                {
                    using (CommandWrapper cwrapper = cmd.CreateCommand(System.Data.CommandType.StoredProcedure, "Inventory.TransactionGet"))
                    {
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_PartID", this._partID));
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_CostingMethod", (int)CostingMethodType.MethodB));
                        cwrapper.Parameters.Add(cmd.CreateParameter("@p_IsQtyLeft", false));

                        using (NullableDataReader dr = new NullableDataReader(cwrapper.ExecuteReader(true)))
                        {

                            // Only the presence of a row matters and no column is read, so the
                            // shape of the procedure's result does not affect this check.
                            if (dr.Read())
                                this._result = true;
                            else
                                this._result = false;
                        }
                    }
                }
            }
        }

        #endregion

    }


}
