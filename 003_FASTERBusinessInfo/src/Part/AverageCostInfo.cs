using System;
using System.Data;
using Csla;
using Csla.Data;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// AverageCostInfo (read only object).<br/>
    /// This is a generated base class of <see cref="AverageCostInfo"/> business object.
    /// </summary>
    [Serializable]
    public class AverageCostInfo : ReadOnlyBase<AverageCostInfo>
    {
        #region Business Properties

        /// <summary>
        /// Maintains metadata about <see cref="AverageCostID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> AverageCostIDProperty = RegisterProperty<int>(averageCost => averageCost.AverageCostID);
        /// <summary>
        /// Gets the Average Cost ID.
        /// </summary>
        /// <value>The Average Cost ID.</value>
        public int AverageCostID
        {
            get { return GetProperty(AverageCostIDProperty); }
            private set { LoadProperty(AverageCostIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TransactionID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(averageCost => averageCost.TransactionID);
        /// <summary>
        /// Gets the Transaction ID.
        /// </summary>
        /// <value>The Transaction ID.</value>
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
            private set { LoadProperty(TransactionIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TransactionDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.TransactionDate);
        /// <summary>
        /// Gets the Transaction Date.
        /// </summary>
        /// <value>The Transaction Date.</value>
        public DateTime TransactionDate
        {
            get
            {
                // The stored value is converted to local time on every read. The setter stores the
                // value unchanged, unlike the other date setters in this class.
                return Function.ToLocalTime(GetProperty(TransactionDateProperty));
            }
            private set { LoadProperty(TransactionDateProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="AverageDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> AverageDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.AverageDate);
        /// <summary>
        /// Gets the Average Date.
        /// </summary>
        /// <value>The Average Date.</value>
        public DateTime AverageDate
        {
            get
            {
                
                return Function.ToLocalTime(GetProperty(AverageDateProperty));
            }
            // Values are stored in UTC, and the getter converts back to local time. Reading and
            // then setting the property therefore round-trips the value.
            private set { LoadProperty(AverageDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="PartID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(averageCost => averageCost.PartID);
        /// <summary>
        /// Gets the Part ID.
        /// </summary>
        /// <value>The Part ID.</value>
        public int PartID
        {
            get { return GetProperty(PartIDProperty); }
            private set { LoadProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TotalQty"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> TotalQtyProperty = RegisterProperty<decimal>(averageCost => averageCost.TotalQty);
        /// <summary>
        /// Gets the Total Qty.
        /// </summary>
        /// <value>The Total Qty.</value>
        public decimal TotalQty
        {
            get { return GetProperty(TotalQtyProperty); }
            private set { LoadProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="UnitCost"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(averageCost => averageCost.UnitCost);
        /// <summary>
        /// Gets the Unit Cost.
        /// </summary>
        /// <value>The Unit Cost.</value>
        public decimal UnitCost
        {
            get { return GetProperty(UnitCostProperty); }
            private set { LoadProperty(UnitCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Shipping"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(averageCost => averageCost.Shipping);
        /// <summary>
        /// Gets the Shipping.
        /// </summary>
        /// <value>The Shipping.</value>
        public decimal Shipping
        {
            get { return GetProperty(ShippingProperty); }
            private set { LoadProperty(ShippingProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TaxCost"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(averageCost => averageCost.TaxCost);
        /// <summary>
        /// Gets the Tax Cost.
        /// </summary>
        /// <value>The Tax Cost.</value>
        public decimal TaxCost
        {
            get { return GetProperty(TaxCostProperty); }
            private set { LoadProperty(TaxCostProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="InventoryTransactionTypeID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> InventoryTransactionTypeIDProperty = RegisterProperty<int>(averageCost => averageCost.InventoryTransactionTypeID);
        /// <summary>
        /// Gets the Inventory Transaction Type ID.
        /// </summary>
        /// <value>The Inventory Transaction Type ID.</value>
        public int InventoryTransactionTypeID
        {
            get { return GetProperty(InventoryTransactionTypeIDProperty); }
            private set { LoadProperty(InventoryTransactionTypeIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReferenceID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(averageCost => averageCost.ReferenceID);
        /// <summary>
        /// Gets the Reference ID.
        /// </summary>
        /// <value>The Reference ID.</value>
        public int ReferenceID
        {
            get { return GetProperty(ReferenceIDProperty); }
            private set { LoadProperty(ReferenceIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="Qty"/> property.
        /// </summary>
        public static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(averageCost => averageCost.Qty);
        /// <summary>
        /// Gets the Qty.
        /// </summary>
        /// <value>The Qty.</value>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            private set { LoadProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReferenceTransactionID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int?> ReferenceTransactionIDProperty = RegisterProperty<int?>(averageCost => averageCost.ReferenceTransactionID);
        /// <summary>
        /// Gets the Reference Transaction ID.
        /// </summary>
        /// <value>The Reference Transaction ID.</value>
        public int? ReferenceTransactionID
        {
            get { return GetProperty(ReferenceTransactionIDProperty); }
            private set { LoadProperty(ReferenceTransactionIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ReceiptTransactionID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(averageCost => averageCost.ReceiptTransactionID);
        /// <summary>
        /// Gets the Receipt Transaction ID.
        /// </summary>
        /// <value>The Receipt Transaction ID.</value>
        public int? ReceiptTransactionID
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            private set { LoadProperty(ReceiptTransactionIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedUserID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(averageCost => averageCost.CreatedUserID);
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID
        {
            get { return GetProperty(CreatedUserIDProperty); }
            private set { LoadProperty(CreatedUserIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="CreatedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.CreatedDate);
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get
            {
                return Function.ToLocalTime(GetProperty(CreatedDateProperty));
            }
            // Stored in UTC. A value read from the database is passed through ToUtc before it is
            // stored.
            private set { LoadProperty(CreatedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedUserID"/> property.
        /// </summary>
        public static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(averageCost => averageCost.ModifiedUserID);
        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
            private set { LoadProperty(ModifiedUserIDProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="ModifiedDate"/> property.
        /// </summary>
        public static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.ModifiedDate);
        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
            private set { LoadProperty(ModifiedDateProperty, Function.ToUtc(value)); }
        }

        /// <summary>
        /// Nothing in this class loads this list, so it stays at its default unless set elsewhere
        /// in the class.
        /// </summary>
        public static readonly PropertyInfo<AverageTransactionInfoList> AverageTransactionInfoListProperty = RegisterProperty<AverageTransactionInfoList>(averageCost => averageCost.AverageTransactionInfoList);
        public AverageTransactionInfoList AverageTransactionInfoList
        {
            get { return GetProperty(AverageTransactionInfoListProperty); }
            private set { LoadProperty(AverageTransactionInfoListProperty, value); }
        }

        /// <summary>
        /// Not loaded by Fetch here.
        /// </summary>
        public static readonly PropertyInfo<TransactionInfoList> TransactionInfoListProperty = RegisterProperty<TransactionInfoList>(averageCost => averageCost.TransactionInfoList);
        public TransactionInfoList TransactionInfoList
        {
            get { return GetProperty(TransactionInfoListProperty); }
            private set { LoadProperty(TransactionInfoListProperty, value); }
        }

        /// <summary>
        /// Maintains metadata about <see cref="TransactionOtherChargeInfoList"/> property.
        /// </summary>
        public static readonly PropertyInfo<TransactionOtherChargeInfoList> TransactionOtherChargeInfoListProperty = RegisterProperty<TransactionOtherChargeInfoList>(c => c.TransactionOtherChargeInfoList);
        /// <summary>
        /// Loaded only at the end of Fetch. It stays unset when the procedure returns no row.
        /// </summary>
        public TransactionOtherChargeInfoList TransactionOtherChargeInfoList
        {
            get { return GetProperty(TransactionOtherChargeInfoListProperty); }
            private set { LoadProperty(TransactionOtherChargeInfoListProperty, value); }
        }

        /// <summary>
        /// These flags are never read from the reader, so they keep their default false after a
        /// fetch.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);
        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            private set { LoadProperty(IsBeingMergedProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsFromPriceAdjustmentProperty = RegisterProperty<bool>(c => c.IsFromPriceAdjustment);
        public bool IsFromPriceAdjustment
        {
            get { return GetProperty(IsFromPriceAdjustmentProperty); }
            private set { LoadProperty(IsFromPriceAdjustmentProperty, value); }
        }

        public static readonly PropertyInfo<bool> IsForNewPartProperty = RegisterProperty<bool>(c => c.IsForNewPart);
        public bool IsForNewPart
        {
            get { return GetProperty(IsForNewPartProperty); }
            private set { LoadProperty(IsForNewPartProperty, value); }
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Private so that root instances come only from GetInfo through the data portal.
        /// </summary>
        private AverageCostInfo()
        { /* Require use of factory method */ }

        /// <summary>
        /// Builds the object from a reader that is already on a row. The caller owns the reader and
        /// has already called Read.
        /// </summary>
        internal AverageCostInfo(SafeDataReader dr)
        {
            Fetch(dr);
        }
        #endregion

        #region Factory Methods

        /// <summary>
        /// Determines whether the object can be retrieved.
        /// </summary>
        /// <returns>true if the object can be retrieved; otherwise, <c>false</c>.</returns>
        public static bool CanGetObject()
        {
            return true;
        }

        /// <summary>
        /// Factory method. Loads a <see cref="AverageCostInfo"/> object.
        /// </summary>
        /// <param name="transactionID">The transaction ID.</param>
        /// <returns>A reference to the fetched <see cref="AverageCostInfo"/> object.</returns>
        public static AverageCostInfo GetInfo(int transactionID)
        {
            if (!CanGetObject())
                throw new System.Security.SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageCostInfo"));

            // Returns an object even when no average-cost row exists for the transaction. In that
            // case every property keeps its default and the other-charge list is not loaded.
            return Csla.DataPortal.Fetch<AverageCostInfo>(transactionID);
        }
        #endregion

        #region Data Access

        /// <summary>
        /// Loads a <see cref="AverageCostInfo"/> object from the database, based on given parameters.
        /// </summary>
        /// <param name="transactionID">The Transaction ID.</param>
        private void DataPortal_Fetch(int transactionID)
        {
            using (var mgr = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (var cm = mgr.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostGet"))
                {
                    cm.Parameters.Add(mgr.CreateParameter("@p_TransactionID", transactionID));
                    // Only the first row is used. Any further rows are ignored.
                    using (var dr = new SafeDataReader(cm.ExecuteReader(true)))
                    {
                        // No row means no error here, unlike AverageTransactionInfo, which throws
                        // when it finds nothing.
                        if (dr.Read())
                        {
                            Fetch(dr);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="AverageCostInfo"/> object from the database, based on given parameters.
        /// </summary>
        /// <param name="rdr">The Average Cost Safe Data Reader.</param>
        private void Fetch(SafeDataReader rdr)
        {
            // Columns are read by name, so the order of the result set does not matter.
            // TransactionDate, the inventory-type fields, Qty and the reference IDs are not read
            // and keep their defaults.
            AverageCostID = rdr.GetInt32("AverageCostID");
            // Passed through the UTC-converting setter, so it is stored in UTC.
            AverageDate = rdr.GetDateTime("AverageDate");
            PartID = rdr.GetInt32("PartID");
            // This must be set before the other-charge list is loaded below, because that load
            // reads TransactionID back.
            TransactionID = rdr.GetInt32("TransactionID");
            TotalQty = rdr.GetDecimal("TotalQty");
            UnitCost = rdr.GetDecimal("UnitCost");
            Shipping = rdr.GetDecimal("Shipping");
            TaxCost = rdr.GetDecimal("TaxCost");
            CreatedUserID = rdr.GetInt32("CreatedUserID");
            CreatedDate = rdr.GetDateTime("CreatedDate");
            ModifiedUserID = rdr.GetInt32("ModifiedUserID");
            ModifiedDate = rdr.GetDateTime("ModifiedDate");
            // Runs a second data-portal fetch for each average-cost row. ReadProperty reads the
            // stored value directly, without the authorization check on the property getter.
            TransactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(ReadProperty(TransactionIDProperty));
        }
        #endregion
    }
}
