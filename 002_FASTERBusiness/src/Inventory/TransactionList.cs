/*
 * Loads and creates inventory transaction records for parts, as a CSLA editable list of
 * Transaction children. Each internal factory method packs its arguments into a private criteria
 * object and hands it to the data portal. The data portal picks the DataPortal_Fetch overload
 * whose parameter type matches that criteria. Almost every overload runs the stored procedure
 * Inventory.TransactionGet with its own parameter set and adds one Transaction per returned row.
 * The AddTransaction methods build new child Transaction entries in memory. Saving the list as a
 * root runs DataPortal_Update, which saves every child inside one transaction scope.
 */
using System;
using System.Data;

using Csla;
using Csla.Data;

using FASTER.Application;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.BusinessInfo.Part;

namespace FASTER.Business.Inventory
{
    #region Business Object - TransactionList
    /// <summary>
    /// Business Layer - TransactionList Busness Class
    /// </summary>
    [Serializable()]
    public class TransactionList : BusinessListBase<TransactionList, Transaction>
    {
        #region Constructor
        /// <summary>
        /// Instantiates TransactionList Instance    
        /// </summary>
        private TransactionList() { /* require use of factory method */ }
        #endregion

        #region Factory Methods
        /// <summary>
        /// Gets TransactionList Instance
        /// </summary>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList NewTransactionList()
        {
            // DataPortal_Create is marked RunLocal and has an empty body, so this returns an empty
            // list built on the calling side. New entries come only from the AddTransaction
            // methods.
            return DataPortal.Create<TransactionList>();
        }
        /// <summary>
        /// Gets TransactionList IN Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="costingMethod"></param>
        /// <returns>TransactionList IN Instance</returns>
        internal static TransactionList GetInTransactionList(int partID, CostingMethodType costingMethod)
        {
            // IsBeingMerged is fixed to false here. In DataPortal_Fetch(InTransactionCriteria) the
            // costing method alone then picks the query, and a method other than BASIC or Average
            // yields an empty list.
            var criteria = new InTransactionCriteria(partID, costingMethod, false);
            // The data portal matches the criteria's runtime type to the
            // DataPortal_Fetch(InTransactionCriteria) overload. The list comes back as a root
            // object rather than a child.
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList IN Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionType"></param>
        /// <param name="referenceID"></param>
        /// <param name="isQtyLeft"></param>
        /// <returns>TransactionList IN Instance</returns>
        internal static TransactionList GetInTransactionList(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, bool isQtyLeft)
        {
            // TransactionCriteria carries an IsQtyLeft flag. Its fetch always sends the IN status,
            // so this overload differs from the other GetInTransactionList only in how it filters
            // rows, not in direction.
            var criteria = new TransactionCriteria(partID, inventoryTransactionType, referenceID, isQtyLeft);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList OUT Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionType"></param>
        /// <param name="referenceID"></param>
        /// <returns>TransactionList OUT Instance</returns>
        internal static TransactionList GetOutTransactionList(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
        {
            // The criteria is routed to DataPortal_Fetch(OutTransactionCriteria). That fetch sends
            // the OUT status and adds a BASIC costing-method parameter only for the two
            // part-transfer out types.
            var criteria = new OutTransactionCriteria(partID, inventoryTransactionType, referenceID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets Return Bin TransactionList Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionType"></param>
        /// <param name="referenceID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetReturnBinTransactionList(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, bool? isQtyLeft = null)
        {
            // isQtyLeft defaults to null and is forwarded as a nullable. The ReturnBin fetch
            // always sends the FIFO costing method, whatever costing method the application
            // setting holds.
            var criteria = new ReturnBinTransactionCriteria(partID, inventoryTransactionType, referenceID, isQtyLeft);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Builds the list of transactions tied to a part issue. The matching fetch passes a fixed
        /// set of work-order and vendor-return type IDs, and filters by reference and receipt
        /// transaction.
        /// </summary>
        internal static TransactionList GetPartIssueTransactionList(int referenceID, int receiptTransactionID)
        {
            // The argument order here (referenceID, receiptTransactionID) must match the criteria
            // constructor, because both are plain ints and a swap would compile silently.
            var criteria = new PartIssueTransactionCriteria(referenceID, receiptTransactionID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Builds the direct-charge counterpart of GetPartIssueTransactionList. Its fetch passes
        /// the direct charge in/out type IDs plus one vendor-return type, with the same reference
        /// and receipt filters.
        /// </summary>
        internal static TransactionList GetDirectChargePartsIssueTransactionList(int referenceID, int receiptTransactionID)
        {
            // DirectChargePartsIssueTransactionCriteria has the same fields as
            // PartIssueTransactionCriteria. It is a separate class only so the data portal routes
            // it to a different DataPortal_Fetch overload.
            var criteria = new DirectChargePartsIssueTransactionCriteria(referenceID, receiptTransactionID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList Instance
        /// </summary>
        /// <param name="receiptTransactionID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetPartTransferTransactionList(int receiptTransactionID)
        {
            // A bare int is passed as the criteria, so the data portal selects
            // DataPortal_Fetch(int). Any other fetch overload taking a lone int would clash with
            // this routing.
            return DataPortal.Fetch<TransactionList>(receiptTransactionID);
        }
        /// <summary>
        /// Gets TransactionList Instance
        /// </summary>
        /// <param name="receiptTransactionID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetTransactionList(int receiptTransactionID)
        {
            // The receipt transaction ID is wrapped so it reaches the IN-status fetch for receive
            // line items. A bare int would instead go to the part-transfer fetch.
            var criteria = new ReceiveLineItemTransactionCriteria(receiptTransactionID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// This has the same argument as GetTransactionList(int), but a different criteria type.
        /// That type routes it to the fetch that filters by receipt transaction ID alone, with no
        /// IN/OUT status.
        /// </summary>
        internal static TransactionList GetFuelDispensedTransactionList(int receiptTransactionID)
        {
            var criteria = new FuelDispensedTransactionCriteria(receiptTransactionID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionType"></param>
        /// <param name="referenceID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetTransactionList(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
        {
            // Sends part, type and reference only. No IN/OUT status or costing method is passed,
            // so rows of any direction for that combination come back.
            var criteria = new Criteria(partID, inventoryTransactionType, referenceID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionType"></param>
        /// <param name="referenceID"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="costingMethod"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetTransactionList(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, InventoryTransactionStatus inventoryTransactionStatus, CostingMethodType costingMethod = CostingMethodType.BASIC)
        {
            // The caller supplies the IN/OUT status. The costing method defaults to BASIC unless
            // given, and is sent as its integer value.
            var criteria = new InOutTransactionCriteria(partID, inventoryTransactionType, referenceID, inventoryTransactionStatus, costingMethod);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Loads a child list for a parent object. isBeingMerged set to true forces the
        /// TransactionGet query even when the costing method is Average.
        /// </summary>
        internal static TransactionList GetChildInTransactionList(int partID, CostingMethodType costingMethod, bool isBeingMerged = false)
        {
            var criteria = new InTransactionCriteria(partID, costingMethod, isBeingMerged);
            // FetchChild calls Child_Fetch, which reuses DataPortal_Fetch(InTransactionCriteria).
            // The result is marked as a child, so it is saved through its parent rather than on
            // its own.
            return DataPortal.FetchChild<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList Instance using partID
        /// </summary>
        /// <param name="partID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetTransactionListByPartID(int partID)
        {
            // Loads every transaction for the part. The PartCriteria fetch sends only @p_PartID.
            var criteria = new PartCriteria(partID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }

        /// <summary>
        /// Gets TransactionList Instance using receiptTransactionID
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="inventoryTransactionTypeID"></param>
        /// <param name="receiptTransactionID"></param>
        /// <returns>TransactionList Instance</returns>
        internal static TransactionList GetReceiptTransactionList(int partID, InventoryTransactionType inventoryTransactionTypeID, int receiptTransactionID)
        {
            // Filters by part, type and receipt transaction ID. Unlike the other part-and-type
            // fetches, it sends no reference ID.
            var criteria = new ReceiptTransactionCriteria(partID, inventoryTransactionTypeID, receiptTransactionID);
            return DataPortal.Fetch<TransactionList>(criteria);
        }
        #endregion

        #region Private Constructors
        /// <summary>
        /// Criteria classes are Serializable so they can cross the data portal when it runs on a
        /// remote server. They are private, so only this class's factory methods can create them.
        /// </summary>
        [Serializable]
        private class ReceiveLineItemTransactionCriteria
        {
            /// <summary>
            /// Holds the receipt transaction ID passed to GetTransactionList(int). It is readonly,
            /// so the criteria cannot change after construction.
            /// </summary>
            private readonly int _receiveLineItemTransactionID;

            public ReceiveLineItemTransactionCriteria(int receiveLineItemTransactionID)
            {
                _receiveLineItemTransactionID = receiveLineItemTransactionID;
            }

            public int ReceiveLineItemTransactionID
            {
                get { return _receiveLineItemTransactionID; }
            }
        }

        /// <summary>
        /// Has the same shape as ReceiveLineItemTransactionCriteria. It exists as a separate type
        /// only so the data portal routes it to the fetch that sends no IN status.
        /// </summary>
        [Serializable]
        private class FuelDispensedTransactionCriteria
        {
            private readonly int _receiveLineItemTransactionID;

            public FuelDispensedTransactionCriteria(int receiveLineItemTransactionID)
            {
                _receiveLineItemTransactionID = receiveLineItemTransactionID;
            }

            public int ReceiveLineItemTransactionID
            {
                get { return _receiveLineItemTransactionID; }
            }
        }

        #endregion

        #region Create Methods
        /// <summary>
        /// RunLocal keeps creation on the client, and the empty body leaves the list empty and
        /// ready for AddTransaction calls.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        { }

        #endregion

        #region Database Methods

        /// <summary>
        /// Update TransactionList Instance in Database
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            // Child_Update, inherited from BusinessListBase, saves the list's child items. The
            // TransactionScope attribute makes those inserts and updates commit or roll back
            // together.
            Child_Update();
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="partCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(PartCriteria partCriteria)
        {
            // The connection manager is obtained per fetch and disposed by the using block once
            // all rows are read. This fetch leaves list change events on while it adds rows.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Every fetch but the moving-average one calls this same procedure. Which rows
                // come back depends only on which named parameters each overload adds.
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // Only the part ID is sent, so the result is not limited by type, status,
                    // reference or receipt.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", partCriteria.PartID));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // Each row is wrapped in a NullableDataReader-backed Transaction and
                        // added. An empty result leaves the list empty.
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }
        }

        /// <summary>
        /// This is the only criteria built on CSLA CriteriaBase with registered properties. The
        /// values are stored through LoadProperty and read back with ReadProperty instead of plain
        /// fields.
        /// </summary>
        [Serializable]
        private class InTransactionCriteria : CriteriaBase<InTransactionCriteria>
        {
            /// <summary>
            /// The static PropertyInfo registration gives CSLA the metadata it uses to serialize
            /// the criteria's values across the data portal.
            /// </summary>
            public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(c => c.PartID);

            public int PartID
            {
                get { return ReadProperty(PartIDProperty); }
                // The setter is private, so PartID, CostingMethod and IsBeingMerged are set only
                // in the constructor.
                private set { LoadProperty(PartIDProperty, value); }
            }
            public static readonly PropertyInfo<CostingMethodType> CostingMethodProperty =
                RegisterProperty<CostingMethodType>(c => c.CostingMethod);

            public CostingMethodType CostingMethod
            {
                get { return ReadProperty(CostingMethodProperty); }
                private set { LoadProperty(CostingMethodProperty, value); }
            }

            public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);

            public bool IsBeingMerged
            {
                get { return ReadProperty(IsBeingMergedProperty); }
                private set { LoadProperty(IsBeingMergedProperty, value); }
            }

            /// <summary>
            /// The constructor is the only place the three values are assigned. Callers pass false
            /// for IsBeingMerged except GetChildInTransactionList, which can pass true.
            /// </summary>
            public InTransactionCriteria(int partID, CostingMethodType costingMethod, bool isBeingMerged)
            {
                PartID = partID;
                CostingMethod = costingMethod;
                IsBeingMerged = isBeingMerged;
            }
        }

        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(InTransactionCriteria inTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // One connection manager serves whichever branch runs. If neither condition holds, the
            // using block opens and closes without running any command.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                //Regular Basic / First In First Out
                if (inTransactionCriteria.CostingMethod.Equals(CostingMethodType.BASIC) ||
                    inTransactionCriteria.IsBeingMerged)
                {
                    // The merge flag takes priority over the costing method, so merging always
                    // reads through TransactionGet.
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                    {
                        command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", inTransactionCriteria.PartID));
                        // Only IN-status rows are requested. The enum is cast to int before it is
                        // sent.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                        // The criteria's costing method is sent as the enum value itself, so
                        // TransactionGet can tell BASIC from Average when this branch is reached
                        // through merging.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_CostingMethod", inTransactionCriteria.CostingMethod));

                        using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                        {
                            while (dr.Read()) { Add(new Transaction(dr, true)); }
                        }
                    }
                }
                else if (inTransactionCriteria.CostingMethod.Equals(CostingMethodType.Average)) //Moving Average
                {
                    // The moving-average procedure takes only the part ID. Its rows are still
                    // wrapped as Transaction objects with the same two-argument constructor.
                    using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "[Inventory].[MovingAverageTransactionGet]"))
                    {
                        // No IN/OUT status or type filter is sent to the moving-average procedure.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", inTransactionCriteria.PartID));

                        using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                        {
                            while (dr.Read()) { Add(new Transaction(dr, true)); }
                        }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// TransactionCriteria is a plain serializable holder with readonly fields, set once in the
        /// constructor.
        /// </summary>
        [Serializable]
        private class TransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;
            /// <summary>
            /// This flag is a plain bool, so it is always sent. ReturnBinTransactionCriteria uses a
            /// nullable bool instead.
            /// </summary>
            private readonly bool _isQtyLeft;

            public TransactionCriteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, bool isQtyLeft)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
                _isQtyLeft = isQtyLeft;
            }

            public int PartID { get { return _partID; } }
            public int ReferenceID { get { return _referenceID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
            public bool IsQtyLeft { get { return _isQtyLeft; } }
        }

        /// <summary>
        /// Criteria is the most general part/type/reference filter. Its fetch adds no IN/OUT
        /// status, no quantity filter and no costing method.
        /// </summary>
        [Serializable]
        private class Criteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;

            public Criteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
            }

            public int PartID { get { return _partID; } }
            public int ReferenceID { get { return _referenceID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
        }

        /// <summary>
        /// OutTransactionCriteria has the same fields as Criteria. The separate type routes it to
        /// the fetch that adds the OUT status.
        /// </summary>
        [Serializable]
        private class OutTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;

            public OutTransactionCriteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
            }

            public int PartID { get { return _partID; } }
            public int ReferenceID { get { return _referenceID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
        }

        /// <summary>
        /// Carries both the caller's IN/OUT status and the costing method, so one fetch can serve
        /// either direction.
        /// </summary>
        [Serializable]
        private class InOutTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;
            private readonly InventoryTransactionStatus _inventoryTransactionStatus;
            /// <summary>
            /// Defaults to BASIC through the GetTransactionList factory parameter, not here. This
            /// field just stores what it is given.
            /// </summary>
            private readonly CostingMethodType _costingMethod;

            public InOutTransactionCriteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, InventoryTransactionStatus inventoryTransactionStatus, CostingMethodType costingMethod)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
                _inventoryTransactionStatus = inventoryTransactionStatus;
                _costingMethod = costingMethod;
            }

            public int PartID { get { return _partID; } }
            public int ReferenceID { get { return _referenceID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
            public InventoryTransactionStatus InventoryTransactionStatus { get { return _inventoryTransactionStatus; } }
            public CostingMethodType CostingMethod { get { return _costingMethod; } }
        }

        /// <summary>
        /// ReturnBinTransactionCriteria stores the ReturnBin filter inputs. IsQtyLeft is optional
        /// and stays null unless the caller supplies it.
        /// </summary>
        [Serializable]
        private class ReturnBinTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _referenceID;
            private readonly InventoryTransactionType _inventoryTransactionType;
            /// <summary>
            /// The nullable field lets callers skip the quantity-left filter. The null is handed to
            /// CreateParameter as is.
            /// </summary>
            private readonly bool? _isQtyleft;

            public ReturnBinTransactionCriteria(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, bool? isQtyLeft = null)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _referenceID = referenceID;
                _isQtyleft = isQtyLeft;
            }

            public int PartID { get { return _partID; } }
            public int ReferenceID { get { return _referenceID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
            public bool? IsQtyLeft { get { return _isQtyleft; } }
        }

        /// <summary>
        /// There is no part ID here. Part-issue lookups are keyed only by reference and receipt
        /// transaction.
        /// </summary>
        [Serializable]
        private class PartIssueTransactionCriteria
        {
            private readonly int _referenceID;
            private readonly int _receiptTransactionID;

            public PartIssueTransactionCriteria(int referenceID, int receiptTransactionID)
            {
                _referenceID = referenceID;
                _receiptTransactionID = receiptTransactionID;
            }
            public int ReferenceID { get { return _referenceID; } }
            public int ReceiptTransactionID { get { return _receiptTransactionID; } }
        }

        [Serializable]
        private class DirectChargePartsIssueTransactionCriteria
        {
            private readonly int _referenceID;
            private readonly int _receiptTransactionID;

            public DirectChargePartsIssueTransactionCriteria(int referenceID, int receiptTransactionID)
            {
                _referenceID = referenceID;
                _receiptTransactionID = receiptTransactionID;
            }
            public int ReferenceID { get { return _referenceID; } }
            public int ReceiptTransactionID { get { return _receiptTransactionID; } }
        }

        /// <summary>
        /// PartCriteria holds the single part ID for GetTransactionListByPartID.
        /// </summary>
        [Serializable]
        private class PartCriteria
        {
            private readonly int _partID;
            public int PartID { get { return _partID; } }

            public PartCriteria(int partID)
            {
                _partID = partID;
            }
        }

        /// <summary>
        /// This holds a receipt transaction ID in place of a reference ID, and its fetch sends no
        /// status.
        /// </summary>
        [Serializable]
        private class ReceiptTransactionCriteria
        {
            private readonly int _partID;
            private readonly int _receiptTransactionID;
            private readonly InventoryTransactionType _inventoryTransactionType;

            public ReceiptTransactionCriteria(int partID, InventoryTransactionType inventoryTransactionType, int receiptTransactionID)
            {
                _partID = partID;
                _inventoryTransactionType = inventoryTransactionType;
                _receiptTransactionID = receiptTransactionID;
            }

            public int PartID { get { return _partID; } }
            public int ReceiptTransactionID { get { return _receiptTransactionID; } }
            public InventoryTransactionType InventoryTransactionType { get { return _inventoryTransactionType; } }
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="transactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(TransactionCriteria transactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // This fetch disables list change events and reads only IN rows. Each row uses the
            // one-argument Transaction constructor, unlike most fetches here.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", transactionCriteria.PartID));
                    // The type is passed as the enum value, with no int cast.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", transactionCriteria.InventoryTransactionType));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", transactionCriteria.ReferenceID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    // The quantity-left flag is always sent here, as true or false.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_IsQtyLeft", transactionCriteria.IsQtyLeft));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // This and the receive-line-item fetch are the only overloads using the
                        // one-argument Transaction constructor. Check that constructor before
                        // making them uniform.
                        while (dr.Read()) { Add(new Transaction(dr)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="criteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(Criteria criteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // Without a status or costing parameter, this returns rows of any direction for the
            // part, type and reference.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", criteria.PartID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionType));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", criteria.ReferenceID));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // Each row becomes a Transaction, using the same two-argument constructor
                        // as most other overloads.
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="returnBinTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(ReturnBinTransactionCriteria returnBinTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // ReturnBin rows are read with the FIFO costing method fixed, independent of the
            // application's costing setting.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", returnBinTransactionCriteria.PartID));
                    // Passes the ReturnBin status in place of IN or OUT, so only rows in that
                    // status are requested.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.ReturnBin));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", returnBinTransactionCriteria.InventoryTransactionType));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", returnBinTransactionCriteria.ReferenceID));
                    // When the caller gave no value, the nullable is passed through unset so the
                    // filter can be left open.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_IsQtyLeft", returnBinTransactionCriteria.IsQtyLeft));
                    // The costing method is hard-coded as FIFO and cast to int.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_CostingMethod", (int)CostingMethodType.FIFO));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="outTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(OutTransactionCriteria outTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // Reads OUT rows for the part, reference and type. An extra costing parameter is added
            // only for the part-transfer out types.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", outTransactionCriteria.PartID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.OUT));
                    // The reference ID is added before the type here. Named parameters make the
                    // order irrelevant to the procedure call.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", outTransactionCriteria.ReferenceID));                    
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", outTransactionCriteria.InventoryTransactionType));
                    // For PART_TRANSFER_OUT or PART_TRANSFER_RETURN_TO_INVENTORY_OUT, BASIC is
                    // sent as the costing method. For any other type, @p_CostingMethod is not
                    // added at all.
                    if (outTransactionCriteria.InventoryTransactionType.Equals(InventoryTransactionType.PART_TRANSFER_RETURN_TO_INVENTORY_OUT) ||
                       outTransactionCriteria.InventoryTransactionType.Equals(InventoryTransactionType.PART_TRANSFER_OUT))
                    {
                        // The value is BASIC regardless of the application's costing setting.
                        command.Parameters.Add(connectionManager.CreateParameter("@p_CostingMethod", (int)CostingMethodType.BASIC));
                    }
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }
            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="inOutTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(InOutTransactionCriteria inOutTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // All five criteria values are sent, with the status coming from the caller, not
            // fixed.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", inOutTransactionCriteria.PartID));
                    // The status enum is passed without a cast, while the costing method below is
                    // cast to int.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", inOutTransactionCriteria.InventoryTransactionStatus));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", inOutTransactionCriteria.InventoryTransactionType));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", inOutTransactionCriteria.ReferenceID));
                    // The costing method is sent as an int, defaulting to BASIC from the factory
                    // method.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_CostingMethod", (int)inOutTransactionCriteria.CostingMethod));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }
            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="partIssueTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(PartIssueTransactionCriteria partIssueTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // Part-issue rows are found by a fixed set of type IDs plus the reference and receipt
            // transaction. No part ID is sent.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // These seven constant type IDs tell the procedure which work-order and
                    // vendor-return types count as part-issue activity. Adding or removing one
                    // changes which rows come back.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_WorkOrder_Out", InventoryTransactionType.WORK_ORDER_OUT));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_WorkOrder_In", InventoryTransactionType.WORK_ORDER_IN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnPartIssue_In", InventoryTransactionType.VENDOR_RETURN_PART_ISSUE_IN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnInventoryItem_Add", InventoryTransactionType.VENDOR_RETURN_INVENTORY_ITEM_ADD));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnInventoryItem_ReturnToInventory", InventoryTransactionType.VENDOR_RETURN_INVENTORY_ITEM_RETURN_TO_INVENTORY));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnPartIssue_ReturnBin", InventoryTransactionType.VENDOR_RETURN_PART_ISSUE_RETURN_BIN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnPartIssue_Out", InventoryTransactionType.VENDOR_RETURN_PART_ISSUE_OUT));
                    // The caller's reference and receipt transaction IDs are the only variable
                    // inputs to this query.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", partIssueTransactionCriteria.ReferenceID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", partIssueTransactionCriteria.ReceiptTransactionID));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }
            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="directChargePartsIssueTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        private void DataPortal_Fetch(DirectChargePartsIssueTransactionCriteria directChargePartsIssueTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // This follows the same pattern as the part-issue fetch, but with the direct-charge
            // type set.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // Three constant type IDs are sent: direct charge out, direct charge in, and
                    // one vendor-return part-issue type.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_DirectCharge_Out", InventoryTransactionType.DIRECT_CHARGE_OUT));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_DirectCharge_In", InventoryTransactionType.DIRECT_CHARGE_IN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_VendorReturnPartIssue_In", InventoryTransactionType.VENDOR_RETURN_PART_ISSUE_IN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReferenceID", directChargePartsIssueTransactionCriteria.ReferenceID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", directChargePartsIssueTransactionCriteria.ReceiptTransactionID));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }
            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="receiptTransactionID"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(int receiptTransactionID)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // The receipt transaction ID comes straight from the int criteria, alongside four
            // fixed part-transfer type IDs.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // The accepted, out, rejected and return-to-inventory part-transfer types are
                    // passed as named parameters so the procedure can match rows of those types.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartTransfer_Accepted", InventoryTransactionType.PART_TRANSFER_ACCEPTED));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartTransfer_Out", InventoryTransactionType.PART_TRANSFER_OUT));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartTransfer_Rejected", InventoryTransactionType.PART_TRANSFER_REJECTED));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartTransfer_ReturnToInventory", InventoryTransactionType.PART_TRANSFER_RETURN_TO_INVENTORY));
                    // This receipt transaction ID is the only caller-supplied value in the
                    // part-transfer query.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", receiptTransactionID));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="receiveLineItemTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(ReceiveLineItemTransactionCriteria receiveLineItemTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // Receive-line-item rows are limited to IN status and the receipt transaction.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // The IN status here is what separates this fetch from the fuel-dispensed one,
                    // which sends the same receipt ID without it.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InOutStatus", (int)InventoryTransactionStatus.IN));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", receiveLineItemTransactionCriteria.ReceiveLineItemTransactionID));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        // This uses the one-argument Transaction constructor, like
                        // DataPortal_Fetch(TransactionCriteria).
                        while (dr.Read()) { Add(new Transaction(dr)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="fuelDispensedTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(FuelDispensedTransactionCriteria fuelDispensedTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // Only the receipt transaction ID is sent. No status, part or type narrows the
            // fuel-dispensed result.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    // The criteria property is named ReceiveLineItemTransactionID, but here it
                    // fills @p_ReceiptTransactionID.
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", fuelDispensedTransactionCriteria.ReceiveLineItemTransactionID));

                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }

        /// <summary>
        /// Fetch TransactionList Instance from Database
        /// </summary>
        /// <param name="receiptTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void DataPortal_Fetch(ReceiptTransactionCriteria receiptTransactionCriteria)
        {
            // disable list change events
            RaiseListChangedEvents = false;

            // This filters by part, type and receipt transaction, with no status.
            using (var connectionManager = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper command = connectionManager.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionGet"))
                {
                    command.Parameters.Add(connectionManager.CreateParameter("@p_PartID", receiptTransactionCriteria.PartID));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_InventoryTransactionTypeID", receiptTransactionCriteria.InventoryTransactionType));
                    command.Parameters.Add(connectionManager.CreateParameter("@p_ReceiptTransactionID", receiptTransactionCriteria.ReceiptTransactionID));
                    using (NullableDataReader dr = new NullableDataReader(command.ExecuteReader()))
                    {
                        while (dr.Read()) { Add(new Transaction(dr, true)); }
                    }
                }
            }

            // enable list change events
            RaiseListChangedEvents = true;
        }
        #endregion

        #region Child Database Methods
        /// <summary>
        /// Fetch child instances from database
        /// </summary>
        /// <param name="inTransactionCriteria"></param>
        [Transactional(TransactionalTypes.TransactionScope)]
        void Child_Fetch(InTransactionCriteria inTransactionCriteria)
        {
            // The child fetch reuses the root fetch body. It therefore inherits the same branch
            // rules and the same event toggling.
            DataPortal_Fetch(inTransactionCriteria);
        }
        #endregion

        #region AddTransaction
        /// <summary>
        /// Add Transaction To TransactionList Instance
        /// </summary>
        /// <param name="partTransactionStatus"></param>
        /// <param name="partID"></param>
        /// <param name="referenceID"></param>
        /// <param name="qty"></param>
        /// <param name="unitCost"></param>
        /// <param name="shipping"></param>
        /// <param name="taxCost"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="referenceTransactionID"></param>
        /// <param name="receiptTransactionID"></param>
        /// <param name="utcTransactionDate"></param>
        public void AddTransaction(InventoryTransactionType partTransactionStatus,
                           int partID,
                           int referenceID,
                           decimal qty,
                           decimal unitCost,
                           decimal shipping,
                           decimal taxCost,
                           InventoryTransactionStatus inventoryTransactionStatus,
                           int? referenceTransactionID,
                           int? receiptTransactionID,
                           DateTime utcTransactionDate)
        {
            // Builds one new child Transaction and appends it. For BASIC costing with an accepted
            // part transfer, it also copies the receipt's other charges and prorates their tax to
            // this quantity.
            var transaction = Transaction.NewChildTransaction();
            TransactionOtherChargeList currentTransactionOtherCharge = null;
            TransactionOtherChargeList transactionOtherChargeList = null;
            // The costing method is read from the application settings on every call and converted
            // through Convert.ToInt32 into the enum.
            var costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            // This stays zero unless the receipt has other charges, in which case it is loaded
            // from the receipt transaction.
            decimal receiptQuantity = default(decimal);

            // The type parameter is named partTransactionStatus, but it is stored as the
            // transaction type ID.
            transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
            transaction.TransactionDate = utcTransactionDate;
            transaction.PartID = partID;
            transaction.ReferenceID = referenceID;
            transaction.Qty = qty;
            // A new transaction starts with all of its quantity left, so QtyLeft equals Qty.
            transaction.QtyLeft = qty;
            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;
            transaction.InOutStatus = (int)inventoryTransactionStatus;
            transaction.ReferenceTransactionID = referenceTransactionID;
            transaction.ReceiptTransactionID = receiptTransactionID;

            // Other-charge copying happens only when the costing setting is BASIC and the type is
            // PART_TRANSFER_ACCEPTED. Every other combination adds the transaction without other
            // charges.
            if (costingMethod.Equals(CostingMethodType.BASIC) && partTransactionStatus.Equals(InventoryTransactionType.PART_TRANSFER_ACCEPTED))
            {
                if (transaction.ReceiptTransactionID.HasValue)
                {
                    // Loads the other charges already recorded against the receipt transaction
                    // that this transfer came from.
                    currentTransactionOtherCharge = TransactionOtherChargeList.GetTransactionOtherChargeList(transaction.ReceiptTransactionID.Value);

                    if (currentTransactionOtherCharge.Count > 0 && currentTransactionOtherCharge != null)
                    {
                        if (transaction.ReceiptTransactionID.HasValue)
                        {
                            // The receipt's full quantity is the denominator used to prorate each
                            // charge's tax below.
                            receiptQuantity = TransactionInfo.GetInfo(transaction.ReceiptTransactionID.Value).Qty;
                        }

                        // A fresh child list receives the copies, so the receipt's own charge
                        // objects are not moved onto the new transaction.
                        transactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
                        foreach (TransactionOtherCharge transactionOtherCharges in currentTransactionOtherCharge)
                        {
                            TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                            // The copy keeps the source charge's TransactionID and charge type
                            // rather than pointing at the new transaction.
                            newTransactionOtherCharge.TransactionID = transactionOtherCharges.TransactionID;
                            newTransactionOtherCharge.OtherChargeTypeID = transactionOtherCharges.OtherChargeTypeID;
                            // UnitCost is copied unchanged. Only TaxCost is scaled to the
                            // transferred quantity.
                            newTransactionOtherCharge.UnitCost = transactionOtherCharges.UnitCost;
                            // The tax is prorated by quantity. For example, receipt qty 10, source
                            // TaxCost 5, transferred qty 4 gives 4 * (5 / 10) = 2.
                            newTransactionOtherCharge.TaxCost = qty * (transactionOtherCharges.TaxCost / receiptQuantity);
                            transactionOtherChargeList.Add(newTransactionOtherCharge);
                        }
                        // The list is attached only when the receipt had at least one other
                        // charge. Otherwise TransactionOtherChargeList keeps what
                        // NewChildTransaction set.
                        transaction.TransactionOtherChargeList = transactionOtherChargeList;
                    }
                }
            }            

            // Adding to the list makes the transaction part of the next save. Nothing is written
            // to the database here.
            Add(transaction);
        }

        /// <summary>
        /// Add Transaction To TransactionList Instance
        /// </summary>
        /// <param name="partTransactionStatus"></param>
        /// <param name="partID"></param>
        /// <param name="referenceID"></param>
        /// <param name="qty"></param>
        /// <param name="unitCost"></param>
        /// <param name="shipping"></param>
        /// <param name="taxCost"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="referenceTransactionID"></param>
        /// <param name="receiptTransactionID"></param>
        /// <param name="utcTransactionDate"></param>
        /// <param name="transactionOtherChargeList"></param>
        public void AddTransaction(InventoryTransactionType partTransactionStatus,
                           int partID,
                           int referenceID,
                           decimal qty,
                           decimal unitCost,
                           decimal shipping,
                           decimal taxCost,
                           InventoryTransactionStatus inventoryTransactionStatus,
                           int? referenceTransactionID,
                           int? receiptTransactionID,
                           DateTime utcTransactionDate,
                           TransactionOtherChargeList transactionOtherChargeList)
        {
            // Same as the first overload, but the caller supplies the other-charge list directly,
            // with no costing-method check or proration.
            var transaction = Transaction.NewChildTransaction();

            transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
            transaction.TransactionDate = utcTransactionDate;
            transaction.PartID = partID;
            transaction.ReferenceID = referenceID;
            transaction.Qty = qty;
            transaction.QtyLeft = qty;
            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;
            transaction.InOutStatus = (int)inventoryTransactionStatus;
            transaction.ReferenceTransactionID = referenceTransactionID;
            transaction.ReceiptTransactionID = receiptTransactionID;
            // The caller's list is attached as given, including null.
            transaction.TransactionOtherChargeList = transactionOtherChargeList;

            Add(transaction);
        }

        /// <summary>
        /// Add Transaction To TransactionList Instance
        /// </summary>
        /// <param name="partTransactionStatus"></param>
        /// <param name="partID"></param>
        /// <param name="referenceID"></param>
        /// <param name="qty"></param>
        /// <param name="unitCost"></param>
        /// <param name="shipping"></param>
        /// <param name="taxCost"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="utcTransactionDate"></param>
        public void AddTransaction(InventoryTransactionType partTransactionStatus,
                           int partID,
                           int referenceID,
                           decimal qty,
                           decimal unitCost,
                           decimal shipping,
                           decimal taxCost,
                           InventoryTransactionStatus inventoryTransactionStatus,
                           DateTime utcTransactionDate)
        {
            // Receipt and reference transaction IDs and other charges are not set here, so they
            // keep NewChildTransaction's values.
            var transaction = Transaction.NewChildTransaction();
            transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
            transaction.PartID = partID;
            transaction.ReferenceID = referenceID;
            transaction.Qty = qty;
            transaction.QtyLeft = qty;
            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;
            transaction.TransactionDate = utcTransactionDate;
            // The status enum is stored as its int value, as in the other Add methods.
            transaction.InOutStatus = (int)inventoryTransactionStatus;

            Add(transaction);
        }

        /// <summary>
        /// Add Transaction To TransactionList Instance
        /// </summary>
        /// <param name="partID"></param>
        /// <param name="referenceID"></param>
        /// <param name="qty"></param>
        /// <param name="unitCost"></param>
        /// <param name="shipping"></param>
        /// <param name="taxCost"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="utcTransactionDate"></param>
        /// <param name="transactionOtherChargeList"></param>
        public void AddTransactionForAvgCost(int partID,
                                     int referenceID,
                                     decimal qty,
                                     decimal unitCost,
                                     decimal shipping,
                                     decimal taxCost,
                                     InventoryTransactionStatus inventoryTransactionStatus,
                                     DateTime utcTransactionDate,
                                     TransactionOtherChargeList transactionOtherChargeList)
        {
            // Adds a stock-adjustment entry flagged for average costing. It always uses
            // STOCK_ADJUSTMENT_ADD, whatever the surrounding operation.
            var transaction = Transaction.NewChildTransaction();
            // The type is fixed, so this method takes no type parameter.
            transaction.InventoryTransactionTypeID = (int)InventoryTransactionType.STOCK_ADJUSTMENT_ADD;
            transaction.PartID = partID;
            transaction.ReferenceID = referenceID;

            // A zero quantity is stored as Qty 1 while QtyLeft stays 0. For example, qty 0 gives
            // Qty 1 and QtyLeft 0, and qty 3 gives 3 and 3.
            if (qty == decimal.Zero)
            {
                transaction.Qty = decimal.One;
            }
            else
            {
                transaction.Qty = qty;
            }

            // QtyLeft uses the original argument, not the adjusted Qty.
            transaction.QtyLeft = qty;
            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;
            // The IsAddedForAvgCost flag marks this entry as created by this method.
            transaction.IsAddedForAvgCost = true;
            transaction.InOutStatus = (int)inventoryTransactionStatus;
            transaction.TransactionDate = utcTransactionDate;
            transaction.TransactionOtherChargeList = transactionOtherChargeList;

            Add(transaction);
        }

        /// <summary>
        /// Add Transaction To TransactionList Instance
        /// </summary>
        /// <param name="partTransactionStatus"></param>
        /// <param name="partID"></param>
        /// <param name="referenceID"></param>
        /// <param name="qty"></param>
        /// <param name="unitCost"></param>
        /// <param name="shipping"></param>
        /// <param name="taxCost"></param>
        /// <param name="inventoryTransactionStatus"></param>
        /// <param name="utcTransactionDate"></param>
        /// <param name="receiptTransactionID"></param>
        /// <param name="referenceTransactionID"></param>
        /// <param name="transactionOtherChargeList"></param>
        /// <param name="isSetQtyLeft"></param>
        public void AddTransactionForAvgTransaction(InventoryTransactionType partTransactionStatus,
                                            int partID,
                                            int referenceID,
                                            decimal qty,
                                            decimal unitCost,
                                            decimal shipping,
                                            decimal taxCost,
                                            InventoryTransactionStatus inventoryTransactionStatus,
                                            DateTime utcTransactionDate,
                                            int? receiptTransactionID,
                                            int? referenceTransactionID,
                                            TransactionOtherChargeList transactionOtherChargeList,
                                            bool isSetQtyLeft)
        {
            var transaction = Transaction.NewChildTransaction();
            transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
            transaction.PartID = partID;
            transaction.ReferenceID = referenceID;
            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;
            // Qty is stored as given. Only QtyLeft depends on isSetQtyLeft.
            transaction.Qty = qty;

            // isSetQtyLeft true gives QtyLeft equal to qty. False records the transaction with
            // nothing left, so later quantity-left lookups can skip it.
            if (isSetQtyLeft)
            {
                transaction.QtyLeft = qty;
            }
            else
            {
                // The quantity-left value is zero here regardless of qty, for example qty 5 gives
                // QtyLeft 0.
                transaction.QtyLeft = decimal.Zero;
            }

            transaction.TransactionDate = utcTransactionDate;
            transaction.InOutStatus = (int)inventoryTransactionStatus;
            // The IsAddedForAvgTransaction flag marks the entry as created through this method,
            // separate from IsAddedForAvgCost.
            transaction.IsAddedForAvgTransaction = true;
            transaction.ReceiptTransactionID = receiptTransactionID;
            transaction.ReferenceTransactionID = referenceTransactionID;
            transaction.TransactionOtherChargeList = transactionOtherChargeList;

            // As with the other Add methods, the entry is saved only when the list is saved
            // through DataPortal_Update or through its parent.
            Add(transaction);
        }
        #endregion
    }
    #endregion Business Object - TransactionList
}
