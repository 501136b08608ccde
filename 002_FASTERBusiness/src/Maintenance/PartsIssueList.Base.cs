// ---------------------------------------------------------------------------
// WARNING: THIS IS A GENERATED FILE, PLEASE DO NOT EDIT IT MANUALLY,
// ANY CHANGES MADE TO THIS FILE WILL BE LOST.
// ---------------------------------------------------------------------------


using System;

using Csla;
using Csla.Data;

using Common = FASTER.Application.Common;


namespace FASTER.Business.Maintenance
{
    [Serializable]
    public class PartsIssueList : BusinessListBase<PartsIssueList, PartsIssue>
    {
        #region [ Constructors ]

        private PartsIssueList()
        { /* require use of factory method */ }

        #endregion


        #region [ Object Authorization ]

        public static bool CanAddObject()
        {
            return true;
        }

        #endregion


        #region [ Factory Methods ]

        internal static PartsIssueList GetPartsIssueList(int inventoryTransactionTypeID, int receiptTransactionID)
        {
            Criteria criteria = new Criteria(inventoryTransactionTypeID, receiptTransactionID);

            return DataPortal.Fetch<PartsIssueList>(criteria);
        }

        internal static PartsIssueList GetPartsIssueList(int partID)
        {
            return DataPortal.Fetch<PartsIssueList>(partID);
        }

        public static PartsIssueList NewPartsIssueList()
        {
            if (!CanAddObject())
                throw new System.Security.SecurityException(string.Format(Common.ExceptionResources.ObjectAddNotAllowed, "PartsIssueList"));

            return DataPortal.Create<PartsIssueList>();
        }

        #endregion


        #region [ Data Access ]

        [Serializable]
        private class Criteria
        {

            private readonly int _inventoryTransactionTypeID;

            private readonly int _transactionID;

            public Criteria(int inventoryTransactionTypeID, int transactionID)
            {
                _inventoryTransactionTypeID = inventoryTransactionTypeID;
                _transactionID = transactionID;
            }

            public int InventoryTransactionTypeID
            {
                get
                {
                    return _inventoryTransactionTypeID;
                }
            }
            public int TransactionID
            {
                get
                {
                    return _transactionID;
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, Common.GlobalConstants.TRANSACTION_TIMEOUT)]
        protected override void DataPortal_Update()
        {
            Child_Update();
        }

        private void DataPortal_Fetch(int criteria)
        {
            using (var connMgr = Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (var command = connMgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
            {
                command.Parameters.Add(connMgr.CreateParameter("@p_PartID", criteria));

                using (var dr = new Common.NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new PartsIssue(dr));
                    }
                }
            }
        }

        [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, Common.GlobalConstants.TRANSACTION_TIMEOUT)]
        private void DataPortal_Fetch(Criteria criteria)
        {
            RaiseListChangedEvents = false;

            using (var connMgr = Common.ZennotiaConnectionManager.GetMultiTennantManager())
            using (var command = connMgr.CreateCommand(System.Data.CommandType.StoredProcedure, "Maint.PartsIssueGet"))
            {
                command.Parameters.Add(connMgr.CreateParameter("@p_InventoryTransactionTypeID", criteria.InventoryTransactionTypeID));
                command.Parameters.Add(connMgr.CreateParameter("@p_TransactionID", criteria.TransactionID));

                using (var dr = new Common.NullableDataReader(command.ExecuteReader()))
                {
                    while (dr.Read())
                    {
                        Add(new PartsIssue(dr, criteria.TransactionID, true));
                    }
                }
            }

            RaiseListChangedEvents = true;
        }
       
        #endregion
    }

    #region [ IssuedPartListClass ]

    [Serializable]
    public class IssuedPartListClass
    {
        #region [ Member Declarations ]

        public int _partListID;
        public int _partsIssueID;
        public int _partID;
        public int _assetID;
        public int _repairID;
        public int _vendorID;
        public string _vendorName = string.Empty;
        public int _partWarrantyID;
        public decimal _qty;
        public decimal _availableQty;
        public decimal _originalQty;
        public decimal _requestedQty;
        public int? _technicianID = 0;
        public DateTime _transactionDate;
        public int _maintShopID;

        public bool _isMultipleVendorWarranty;
        public bool _isSingleVendorWarranty;
        public bool _isCoreDeposit;
        public decimal _underWarrantyQty;

        public decimal _issuePrice;
        #endregion


        #region [ Constructors ]

        public IssuedPartListClass()
        {
        }

        public IssuedPartListClass(int partListID, int partID, int repairID, decimal qty, int? technicianID, DateTime transactionDate, int maintShopID, int assetID)
        {
            _partListID = partListID;
            _partID = partID;
            _repairID = repairID;
            _qty = qty;
            _technicianID = technicianID;
            _transactionDate = transactionDate;
            _maintShopID = maintShopID;
            _assetID = assetID;
        }
        #endregion

        #region [ Public Properties ]
        public int PartListID
        {
            set { _partListID = value; }
            get { return _partListID; }
        }

        public int PartsIssueID
        {
            set { _partsIssueID = value; }
            get { return _partsIssueID; }
        }

        public int PartID
        {
            set { _partID = value; }
            get { return _partID; }
        }

        public int AssetID
        {
            set { this._assetID = value; }
            get { return _assetID; }
        }

        public int RepairID
        {
            set { _repairID = value; }
            get { return _repairID; }
        }

        public int VendorID
        {
            set { _vendorID = value; }
            get { return _vendorID; }
        }

        public string VendorName
        {
            set { _vendorName = value; }
            get { return _vendorName; }
        }

        public int PartWarrantyID
        {
            set { _partWarrantyID = value; }
            get { return _partWarrantyID; }
        }

        public decimal Qty
        {
            set { _qty = value; }
            get { return _qty; }
        }
        
        public decimal AvailableQty
        {
            set { _availableQty = value; }
            get { return _availableQty; }
        }

        public decimal OriginalQty
        {
            set { _originalQty = value; }
            get { return _originalQty; }
        }

        public decimal RequestedQty
        {
            set { _requestedQty = value; }
            get { return _requestedQty; }
        }

        public int? TechnicianID
        {
            set { _technicianID = value; }
            get { return _technicianID; }
        }

        public DateTime TransactionDate
        {
            set { _transactionDate = Common.Function.ToUtc(value); }
            get { return Common.Function.ToLocalTime(_transactionDate); }
        }

        public int MaintShopID
        {
            set { _maintShopID = value; }
            get { return _maintShopID; }
        }

        public bool IsMultipleVendorWarranty
        {
            set { this._isMultipleVendorWarranty = value; }
            get { return _isMultipleVendorWarranty; }
        }

        public bool IsSingleVendorWarranty
        {
            set { _isSingleVendorWarranty = value; }
            get { return _isSingleVendorWarranty; }
        }

        public bool IsCoreDeposit
        {
            set { _isCoreDeposit = value; }
            get { return _isCoreDeposit; }
        }

        public decimal UnderWarrantyQty
        {
            set { this._underWarrantyQty = value; }
            get { return _underWarrantyQty; }
        }

        public decimal IssuePrice
        {
            set { this._issuePrice = value; }
            get { return _issuePrice; }
        }
        #endregion
    }

    #endregion
}
