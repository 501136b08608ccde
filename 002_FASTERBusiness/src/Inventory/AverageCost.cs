/*
 * Keeps the average cost of a part as a CSLA business object backed by the Inventory stored
 * procedures. On insert, one of three calculations loads the part's transactions for average
 * costing. It either pools their remaining quantities and costs or applies an adjusted price, then
 * appends a transaction that carries the resulting totals. Insert then saves that transaction
 * list, writes the average cost row, saves the average transaction children with this object as
 * parent, and points the chosen transaction back at the new row. Updates first re-read the row and
 * compare checksums. IsFromPriceAdjustment, IsForNewPart and IsBeingMerged must be set before
 * Save, because insert reads them to choose its path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Transactions;
using System.Data;
using System.Security;
using System.ComponentModel.DataAnnotations;
using Csla;
using Csla.Serialization;
using Csla.Silverlight;
using FASTER.Application.Security;
using FASTER.Application.Common;
using FASTER.Business.Part;

namespace FASTER.Business.Inventory
{
    /// <summary>
    /// AverageCost (EditableSwitchable) that hold Average Cost object.
    /// </summary>
    [Serializable()]
    public class AverageCost : BusinessBase<AverageCost>
    {
        #region Business Properties and Methods

        #region Properties

        private static readonly PropertyInfo<int> AverageCostIDProperty = RegisterProperty<int>(averageCost => averageCost.AverageCostID);

        /// <summary>
        /// Gets the Average Cost ID.
        /// </summary>
        /// <value>The Average Cost ID.</value>
        public int AverageCostID
        {
            get { return GetProperty(AverageCostIDProperty); }
        }

        /// <summary>
        /// Read-only. On insert it takes the ID of the first saved transaction flagged
        /// IsAddedForAvgCost, and Fetch uses it to load TransactionOtherChargeList.
        /// </summary>
        private static readonly PropertyInfo<int> TransactionIDProperty = RegisterProperty<int>(averageCost => averageCost.TransactionID);

        /// <summary>
        /// Gets the Transaction ID.
        /// </summary>
        /// <value>The Transaction ID.</value>
        public int TransactionID
        {
            get { return GetProperty(TransactionIDProperty); }
        }

        private static readonly PropertyInfo<DateTime> TransactionDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.TransactionDate);

        /// <summary>
        /// Gets and sets the Transaction Date value.
        /// </summary>
        /// <value>The Transaction Date.</value>
        public DateTime TransactionDate
        {
            // The getter converts through Function.ToLocalTime but the setter stores the value
            // unconverted. The calculations below read the stored value through ReadProperty, so
            // the part history year and month come from the unconverted date.
            get { return Function.ToLocalTime(GetProperty(TransactionDateProperty)); }
            set { SetProperty(TransactionDateProperty, value); }
        }

        private static readonly PropertyInfo<DateTime> AverageDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.AverageDate);

        /// <summary>
        /// Gets the Average Date.
        /// </summary>
        /// <value>The Average Date.</value>
        public DateTime AverageDate
        {
            get { return Function.ToLocalTime(GetProperty(AverageDateProperty)); }
        }
        /// <summary>
        /// Selects which transactions GetChildInTransactionList returns and which part history row
        /// CreateOrUpdatePartHistory writes.
        /// </summary>
        private static readonly PropertyInfo<int> PartIDProperty = RegisterProperty<int>(averageCost => averageCost.PartID);
        /// <summary>
        /// Gets the Part ID.
        /// </summary>
        /// <value>The Part ID.</value>
        public int PartID 
        {
            get { return GetProperty(PartIDProperty); }
            set { SetProperty(PartIDProperty, value); }
        }

        /// <summary>
        /// Every insert path overwrites it. It becomes the pooled QtyLeft sum in CalculateAvgCost
        /// and CalculateAvgCostForPriceAdjust, or Qty for a new part, so a value set before insert
        /// is not kept.
        /// </summary>
        private static readonly PropertyInfo<decimal> TotalQtyProperty = RegisterProperty<decimal>(averageCost => averageCost.TotalQty);
        /// <summary>
        /// Gets the Total Qty.
        /// </summary>
        /// <value>The Total Qty.</value>
        public decimal TotalQty 
        {
            get { return GetProperty(TotalQtyProperty); }
            set { SetProperty(TotalQtyProperty, value); }
        }

        /// <summary>
        /// On insert it starts as the incoming unit cost. CalculateAvgCost replaces it with the
        /// quantity-weighted average when anything is pooled, while both price-adjust paths keep it
        /// as the adjusted price.
        /// </summary>
        private static readonly PropertyInfo<decimal> UnitCostProperty = RegisterProperty<decimal>(averageCost => averageCost.UnitCost);
        /// <summary>
        /// Gets the Unit Cost.
        /// </summary>
        /// <value>The Unit Cost.</value>
        public decimal UnitCost 
        {
            get { return GetProperty(UnitCostProperty); }
            set { SetProperty(UnitCostProperty, value); }
        }

        /// <summary>
        /// CalculateAvgCost passes it to the incoming transaction as an amount for the whole
        /// transaction. The price-adjust paths treat it as a per-unit amount and multiply it by Qty
        /// or TotalQty. After a pooled insert it holds the total for TotalQty.
        /// </summary>
        private static readonly PropertyInfo<decimal> ShippingProperty = RegisterProperty<decimal>(averageCost => averageCost.Shipping);
        /// <summary>
        /// Gets the Shipping.
        /// </summary>
        /// <value>The Shipping.</value>
        public decimal Shipping 
        {
            get { return GetProperty(ShippingProperty); }
            set { SetProperty(ShippingProperty, value); }
        }
        /// <summary>
        /// Follows the same rules as Shipping: a whole-transaction amount for CalculateAvgCost, a
        /// per-unit amount for the price-adjust paths, and a total once averaged.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(averageCost => averageCost.TaxCost);
        /// <summary>
        /// Gets the Tax Cost.
        /// </summary>
        /// <value>The Tax Cost.</value>
        public decimal TaxCost 
        {
            get { return GetProperty(TaxCostProperty); }
            set { SetProperty(TaxCostProperty, value); }
        }
        /// <summary>
        /// Cast to InventoryTransactionType for the incoming transaction appended to
        /// TransactionList; it is not sent to the average cost procedures.
        /// </summary>
        private static readonly PropertyInfo<int> InventoryTransactionTypeIDProperty = RegisterProperty<int>(averageCost => averageCost.InventoryTransactionTypeID);
        /// <summary>
        /// Gets the InventoryTransactionType ID.
        /// </summary>
        /// <value>The InventoryTransactionType ID.</value>
        public int InventoryTransactionTypeID 
        {
            get { return GetProperty(InventoryTransactionTypeIDProperty); }
            set { SetProperty(InventoryTransactionTypeIDProperty, value); }
        }
        
        /// <summary>
        /// Passed as the reference of both transactions the calculations append; SetParameters does
        /// not send it with the average cost row.
        /// </summary>
        private static readonly PropertyInfo<int> ReferenceIDProperty = RegisterProperty<int>(averageCost => averageCost.ReferenceID);
        /// <summary>
        /// Gets the Reference ID.
        /// </summary>
        /// <value>The Reference ID.</value>
        public int ReferenceID 
        {
            get { return GetProperty(ReferenceIDProperty); }
            set { SetProperty(ReferenceIDProperty, value); }
        }

        /// <summary>
        /// Quantity of the incoming transaction; CreateOrUpdatePartHistory divides by it when
        /// TotalQty is zero, so it must be non-zero when IsFromPriceAdjustment is set.
        /// </summary>
        private static readonly PropertyInfo<decimal> QtyProperty = RegisterProperty<decimal>(averageCost => averageCost.Qty);
        /// <summary>
        /// Gets the Qty.
        /// </summary>
        /// <value>The Qty.</value>
        public decimal Qty 
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// Passed to the appended incoming transaction. CalculateAvgCostForPriceAdjust overwrites
        /// it with the first listed transaction's ID when the list is not empty.
        /// </summary>
        private static readonly PropertyInfo<int?> ReferenceTransactionIDProperty = RegisterProperty<int?>(averageCost => averageCost.ReferenceTransactionID);
        /// <summary>
        /// Gets the Reference Transaction ID.
        /// </summary>
        /// <value>The Reference Transaction ID.</value>
        public int? ReferenceTransactionID 
        {
            get { return GetProperty(ReferenceTransactionIDProperty); }
            set { SetProperty(ReferenceTransactionIDProperty, value); }
        }
        /// <summary>
        /// Passed unchanged to the appended incoming transaction.
        /// </summary>
        private static readonly PropertyInfo<int?> ReceiptTransactionIDProperty = RegisterProperty<int?>(averageCost => averageCost.ReceiptTransactionID);
        /// <summary>
        /// Gets the Receipt Transaction ID.
        /// </summary>
        /// <value>The Receipt Transaction ID.</value>
        public int? ReceiptTransactionID 
        {
            get { return GetProperty(ReceiptTransactionIDProperty); }
            set { SetProperty(ReceiptTransactionIDProperty, value); }
        }




        /// <summary>
        /// Loaded from the current identity in DataPortal_Create and sent only on insert.
        /// </summary>
        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(averageCost => averageCost.CreatedUserID);
        /// <summary>
        /// Gets the Created User ID.
        /// </summary>
        /// <value>The Created User ID.</value>
        public int CreatedUserID 
        {
            get { return GetProperty(CreatedUserIDProperty); }
        }
        private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.CreatedDate);
        /// <summary>
        /// Gets the Created Date.
        /// </summary>
        /// <value>The Created Date.</value>
        public DateTime CreatedDate
        {
            get { return Function.ToLocalTime(GetProperty(CreatedDateProperty)); }
        }
        /// <summary>
        /// SetParameters replaces it with Function.GetCurrentUserID() on every insert and update.
        /// </summary>
        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(averageCost => averageCost.ModifiedUserID);

        /// <summary>
        /// Gets the Modified User ID.
        /// </summary>
        /// <value>The Modified User ID.</value>
        public int ModifiedUserID
        {
            get { return GetProperty(ModifiedUserIDProperty); }
        }
        private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(averageCost => averageCost.ModifiedDate);

        /// <summary>
        /// Gets the Modified Date.
        /// </summary>
        /// <value>The Modified Date.</value>
        public DateTime ModifiedDate
        {
            get { return Function.ToLocalTime(GetProperty(ModifiedDateProperty)); }
        }



        /// <summary>
        /// Only DataPortal_Create loads a list here; Fetch does not, so the calculations that add
        /// to it expect an object made through NewAverageCost. It is saved after the average cost
        /// row exists.
        /// </summary>
        private static readonly PropertyInfo<AverageTransactionList> AverageTransactionListProperty = RegisterProperty<AverageTransactionList>(averageCost => averageCost.AverageTransactionList);
        /// <summary>
        /// Gets the Average Transaction List.
        /// </summary>
        /// <value>The Average Transaction List.</value>
        public AverageTransactionList AverageTransactionList 
        {
            get { return GetProperty(AverageTransactionListProperty); }
        }

        /// <summary>
        /// Filled by whichever calculation runs during insert, and saved through UpdateTransaction
        /// before the average cost row is written.
        /// </summary>
        private static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(averageCost => averageCost.TransactionList);
        /// <summary>
        /// Gets the Transaction List.
        /// </summary>
        /// <value>The Transaction List.</value>
        public TransactionList TransactionList 
        {
            get { return GetProperty(TransactionListProperty); }
        }

        /// <summary>
        /// Fetch loads the charges of TransactionID. On insert the caller's list goes to the
        /// appended incoming transaction, and CalculateAvgCostForPriceAdjust also copies each entry
        /// into the averaged transaction's charges.
        /// </summary>
        private static readonly PropertyInfo<TransactionOtherChargeList> TransactionOtherChargeListProperty = RegisterProperty<TransactionOtherChargeList>(c => c.TransactionOtherChargeList);
        public TransactionOtherChargeList TransactionOtherChargeList
        {
            get { return GetProperty(TransactionOtherChargeListProperty); }
            set { SetProperty(TransactionOtherChargeListProperty, value); }
        }	
        /// <summary>
        /// When true, CalculateAvgCost passes the merge flag to GetChildInTransactionList and
        /// appends no incoming transaction, so only the listed transactions are pooled. The
        /// price-adjust paths ignore it.
        /// </summary>
        public static readonly PropertyInfo<bool> IsBeingMergedProperty = RegisterProperty<bool>(c => c.IsBeingMerged);
        public bool IsBeingMerged
        {
            get { return GetProperty(IsBeingMergedProperty); }
            set { SetProperty(IsBeingMergedProperty, value); }
        }	
        /// <summary>
        /// On insert it selects one of the price-adjust calculations and adds the part history
        /// write at the end.
        /// </summary>
        public static readonly PropertyInfo<bool> IsFromPriceAdjustmentProperty = RegisterProperty<bool>(c => c.IsFromPriceAdjustment);
        public bool IsFromPriceAdjustment
        {
            get { return GetProperty(IsFromPriceAdjustmentProperty); }
            set { SetProperty(IsFromPriceAdjustmentProperty, value); }
        }	
        /// <summary>
        /// Together with IsFromPriceAdjustment it selects the new-part calculation. On its own it
        /// still makes insert add an average transaction for the first listed transaction.
        /// </summary>
        public static readonly PropertyInfo<bool> IsForNewPartProperty = RegisterProperty<bool>(c => c.IsForNewPart);
        public bool IsForNewPart
        {
            get { return GetProperty(IsForNewPartProperty); }
            set { SetProperty(IsForNewPartProperty, value); }
        }	

        /// <summary>
        /// Checksum over the field manager, taken after Fetch, insert and update. CheckConcurrency
        /// compares it with one computed from a freshly read row.
        /// </summary>
        [NotUndoable]
        private static readonly PropertyInfo<UInt32> Crc32Property = RegisterProperty<UInt32>(c => c.Crc32);
        /// <summary>
        /// Gets the Crc32.
        /// </summary>
        public UInt32 Crc32
        {
            get { return GetProperty(Crc32Property); }
        }
        #endregion  Properties

        #endregion // Business Properties and Methods

        #region Constructors

        /// <summary>
        /// Used by the data portal for NewAverageCost and Get.
        /// </summary>
        private AverageCost()
        {
        }

        /// <summary>
        /// Marks the object as an existing row before loading. CheckConcurrency builds its
        /// comparison copy through this constructor.
        /// </summary>
        internal AverageCost(NullableDataReader rdr)
        {
            MarkOld();
            Fetch(rdr);
        }

        /// <summary>
        /// When isChild is true the object is also marked as a child, so it is saved through its
        /// parent and reaches Child_Update.
        /// </summary>
        internal AverageCost(NullableDataReader rdr, bool isChild)
        {
            MarkOld();
            if (isChild)
            {
                MarkAsChild();
            }
            Fetch(rdr);
        }

        #endregion // Constructors

        #region Authorization Rules

        /// <summary>
        /// Determines whether the current user can add an Average Cost.
        /// </summary>
        public static bool CanAddObject()
        {
            // Returns true unconditionally, so the checks in NewAverageCost and Save never throw
            // as written.
            return true;
        }

        /// <summary>
        /// Determines whether the current user can get an Average Cost.
        /// </summary>
        public static bool CanGetObject()
        {
            // Returns true unconditionally, so Get never raises its SecurityException.
            return true;
        }

        #endregion // Authorization Rules

        #region Factory Methods

        /// <summary>
        /// Creates a new Average Cost.
        /// </summary>
        public static AverageCost NewAverageCost()
        {
            if (!CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AverageCost"));
            }
            // Runs DataPortal_Create locally because of its RunLocal attribute.
            return DataPortal.Create<AverageCost>();
        }

        /// <summary>
        /// Gets the Average Cost with the given ID.
        /// </summary>
        public static AverageCost Get(int averageCostID)
        {
            if (!CanGetObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectViewNotAllowed, "AverageCost"));
            }
            // Runs DataPortal_Fetch, which throws a DataPortalException when no row has this ID.
            return DataPortal.Fetch<AverageCost>(averageCostID);
        }

        /// <summary>
        /// Saves the Average Cost.
        /// </summary>
        public new AverageCost Save()
        {
            // Only new objects are checked; saving an existing one goes straight to base.Save.
            if (IsNew && !CanAddObject())
            {
                throw new SecurityException(string.Format(ExceptionResources.ObjectAddNotAllowed, "AverageCost"));
            }
            return base.Save();
        }

        #endregion // Factory Methods

        #region Data Access

        /// <summary>
        /// Runs on the client without a database call; the cast fails if the current identity is
        /// not a ZENNOTIAIdentity.
        /// </summary>
        [RunLocal]
        protected override void DataPortal_Create()
        {
            CheckObjectRules();
            LoadProperty(CreatedUserIDProperty, ((ZENNOTIAIdentity)ApplicationContext.User.Identity).UserId);
            // Starts with an empty list that the calculations fill during insert.
            LoadProperty(AverageTransactionListProperty, AverageTransactionList.NewAverageTransactionList());
        }

        private void DataPortal_Fetch(int averageCostID)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AverageCostID", averageCostID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        // Only the first row is used; an empty result throws rather than leaving a
                        // blank object.
                        if (rdr.Read())
                        {
                            Fetch(rdr);
                            return;
                        }
                        throw new DataPortalException(ExceptionResources.AverageCostGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the stored columns, then the charges, and computes the checksum last, so all
        /// loaded values are in place when it runs. Qty and the three flags are not stored and stay
        /// at their defaults.
        /// </summary>
        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty(AverageCostIDProperty, rdr.GetInt32("AverageCostID"));
            LoadProperty(AverageDateProperty, rdr.GetDateTime("AverageDate"));
            LoadProperty(PartIDProperty, rdr.GetInt32("PartID"));
            LoadProperty(TransactionIDProperty, rdr.GetInt32("TransactionID"));
            LoadProperty(TotalQtyProperty, rdr.GetDecimal("TotalQty"));
            LoadProperty(UnitCostProperty, rdr.GetDecimal("UnitCost"));
            LoadProperty(ShippingProperty, rdr.GetDecimal("Shipping"));
            LoadProperty(TaxCostProperty, rdr.GetDecimal("TaxCost"));
            LoadProperty(CreatedUserIDProperty, rdr.GetInt32("CreatedUserID"));
            LoadProperty(CreatedDateProperty, rdr.GetDateTime("CreatedDate"));
            LoadProperty(ModifiedUserIDProperty, rdr.GetInt32("ModifiedUserID"));
            LoadProperty(ModifiedDateProperty, rdr.GetDateTime("ModifiedDate"));
            // Makes a separate query for the charges of the TransactionID loaded just above.
            LoadProperty(TransactionOtherChargeListProperty, TransactionOtherChargeList.GetTransactionOtherChargeList(ReadProperty(TransactionIDProperty)));
            LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
        }

        /// <summary>
        /// Runs inside a TransactionScope, so an exception from any later step, such as
        /// CheckRowsAffected or the part history save, leaves the scope uncommitted.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Insert()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostInsert"))
                {
                    // Exactly one calculation runs. Each reloads TransactionList and appends the
                    // transactions that carry the new costs.
                    if (ReadProperty(IsFromPriceAdjustmentProperty))
                    {
                        if (ReadProperty(IsForNewPartProperty))
                        {
                            CalculateAvgCostForPriceAdjustNewPart();
                        }
                        else
                        {
                            CalculateAvgCostForPriceAdjust();
                        }
                    }
                    else
                    {
                        CalculateAvgCost();
                    }

                    // The transactions, including those the calculation appended, are saved before
                    // the loop below reads TransactionID from them.
                    UpdateTransaction();

                    // Takes the first transaction flagged IsAddedForAvgCost. If none is flagged,
                    // TransactionID keeps its earlier value.
                    foreach (Transaction transaction in this.TransactionList)
                    {
                        if (transaction.IsAddedForAvgCost)
                        {
                            LoadProperty(TransactionIDProperty, transaction.TransactionID);
                            break;
                        }
                    }

                    // SetParameters also registers the @p_AverageDate and @p_ModifiedDate output
                    // parameters that are read back below.
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_AverageCostID", DbType.Int32));
                    cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", ReadProperty(CreatedUserIDProperty)));

                    // The affected-row count goes through Function.CheckRowsAffected before any
                    // output parameter is read.
                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AverageCostNew, this);

                    // These casts throw if the procedure leaves an output parameter null.
                    LoadProperty(AverageCostIDProperty, (int)cmd.Parameters["@p_AverageCostID"].Value);
                    LoadProperty(AverageDateProperty, (DateTime)cmd.Parameters["@p_AverageDate"].Value);
                    LoadProperty(CreatedDateProperty, (DateTime)cmd.Parameters["@p_CreatedDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);

                    // AddAvgTransaction and the child save come after AverageCostID is loaded,
                    // because the children are saved with this object as their parent.
                    if (ReadProperty(IsForNewPartProperty))
                    {
                        AddAvgTransaction();
                    }
                    UpdateAvgTransaction();

                    // Reloads the chosen transaction and points its ReferenceID at the new row;
                    // this needs AverageCostID, so it must follow the insert.
                    Transaction averageTransaction = Transaction.Get(ReadProperty(TransactionIDProperty));
                    averageTransaction.ReferenceID = ReadProperty(AverageCostIDProperty);
                    averageTransaction.Save();

                    // Uses the UnitCost, TotalQty, Shipping and TaxCost left by the calculation.
                    if (ReadProperty(IsFromPriceAdjustmentProperty))
                    {
                        CreateOrUpdatePartHistory();
                    }

                    // Recomputed so that a later update of this object is compared against the
                    // state after this insert.
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// Shared by insert and update. It stamps ModifiedUserID with the current user and adds the
        /// common inputs plus the two date outputs; each caller adds the parameters that differ.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            LoadProperty(ModifiedUserIDProperty, Function.GetCurrentUserID());
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_AverageDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
            cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ReadProperty(ModifiedUserIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_PartID", ReadProperty(PartIDProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TotalQty", ReadProperty(TotalQtyProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_UnitCost", ReadProperty(UnitCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_Shipping", ReadProperty(ShippingProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", ReadProperty(TaxCostProperty)));
            cmd.Parameters.Add(ctx.CreateParameter("@p_TransactionID", ReadProperty(TransactionIDProperty)));
        }

        /// <summary>
        /// Runs inside a TransactionScope like insert; the concurrency check runs before the update
        /// command is built.
        /// </summary>
        [Transactional(TransactionalTypes.TransactionScope)]
        protected override void DataPortal_Update()
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                // Throws before anything is written if the row is gone or its checksum differs.
                CheckConcurrency(ReadProperty(AverageCostIDProperty));
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostUpdate"))
                {
                    SetParameters(ctx, cmd);
                    // Sends the identity name as @p_ContextInfo; insert does not send it.
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", ApplicationContext.User.Identity.Name));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AverageCostID", ReadProperty(AverageCostIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(true), true, ExceptionResources.AverageCostUpdate, this);

                    LoadProperty(AverageDateProperty, (DateTime)cmd.Parameters["@p_AverageDate"].Value);
                    LoadProperty(ModifiedDateProperty, (DateTime)cmd.Parameters["@p_ModifiedDate"].Value);
                    LoadProperty(Crc32Property, Function.GetChecksum(FieldManager));
                }
            }
        }

        /// <summary>
        /// A child save takes the same path as a root update, including the concurrency check.
        /// </summary>
        private void Child_Update()
        {
            DataPortal_Update();
        }

        private void UpdateTransaction()
        {
            Logger.Info("UpdateChildren");
            // Saves TransactionList as a child collection without a parent argument.
            DataPortal.UpdateChild(ReadProperty(TransactionListProperty));
        }

        private void UpdateAvgTransaction()
        {
            Logger.Info("UpdateChildren");
            // Passes this object as the parent, so each average transaction is saved with it.
            DataPortal.UpdateChild(ReadProperty(AverageTransactionListProperty), this);
        }

        /// <summary>
        /// Averages the open receipts of the part into a single average cost transaction.
        /// </summary>
        private void CalculateAvgCost()
        {
            decimal totalQty = 0m;
            decimal allocatedShipping = 0m;
            decimal allocatedTax = 0m;
            decimal totalCost = 0m;
            decimal totalShipping = 0m;
            decimal totalTax = 0m;
            // firstQtyLeft and firstTwoQty are captured before the loop because the loop zeroes
            // every QtyLeft.
            decimal firstQtyLeft = 0m;
            decimal firstTwoQty = 0m;
            decimal previousChargeUnitCost = 0m;
            TransactionOtherChargeList averagedCharges = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
            List<int> chargeTypeIDs = new List<int>();

            // IsBeingMerged is passed to the query as well as deciding below whether the incoming
            // transaction is appended.
            LoadProperty(TransactionListProperty, TransactionList.GetChildInTransactionList(ReadProperty(PartIDProperty), CostingMethodType.Average, ReadProperty(IsBeingMergedProperty)));

            // On a normal insert the incoming transaction is appended, so it is pooled with the
            // rest.
            if (!ReadProperty(IsBeingMergedProperty))
            {
                this.TransactionList.AddTransactionForAvgTransaction((InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty), ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), ReadProperty(QtyProperty), ReadProperty(UnitCostProperty), ReadProperty(ShippingProperty), ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), ReadProperty(ReceiptTransactionIDProperty), ReadProperty(ReferenceTransactionIDProperty), ReadProperty(TransactionOtherChargeListProperty), true);
            }

            // firstTwoQty adds the second transaction's full Qty, not its QtyLeft, to the first
            // transaction's QtyLeft. With a single transaction it stays zero and is not used.
            if (this.TransactionList != null && this.TransactionList.Count > 0)
            {
                firstQtyLeft = this.TransactionList[0].QtyLeft;
                if (this.TransactionList.Count > 1)
                {
                    firstTwoQty = this.TransactionList[0].QtyLeft + this.TransactionList[1].Qty;
                }
            }

            // Every listed transaction is fully consumed: its remaining quantity and cost join the
            // pool, and its QtyLeft is set to zero at the end.
            foreach (Transaction transaction in this.TransactionList)
            {
                totalQty += transaction.QtyLeft;
                totalCost += transaction.QtyLeft * transaction.UnitCost;
                // Prorates shipping to the remaining quantity. Example: shipping 6.00 on Qty 6
                // with QtyLeft 4 allocates 4.00. A Qty of zero makes this decimal division throw.
                allocatedShipping = transaction.Shipping / transaction.Qty * transaction.QtyLeft;
                allocatedTax = transaction.TaxCost / transaction.Qty * transaction.QtyLeft;
                totalShipping += allocatedShipping;
                totalTax += allocatedTax;
                // Records one average transaction per pooled transaction, with its remaining
                // quantity and the allocated shipping and tax.
                this.AverageTransactionList.AddAverageTransaction(transaction.TransactionID, transaction.QtyLeft, transaction.UnitCost, allocatedShipping, allocatedTax);

                if (transaction.TransactionOtherChargeList != null)
                {
                    foreach (TransactionOtherCharge charge in transaction.TransactionOtherChargeList)
                    {
                        TransactionOtherCharge averagedCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                        averagedCharge.TransactionID = transaction.TransactionID;
                        averagedCharge.OtherChargeTypeID = charge.OtherChargeTypeID;
                        averagedCharge.Qty = transaction.Qty;

                        // A charge type already seen in an earlier transaction replaces that
                        // earlier averaged entry with a weighted one.
                        if (chargeTypeIDs.Contains(charge.OtherChargeTypeID))
                        {
                            // Walks backwards so that removing a matching entry does not shift the
                            // entries still to be visited.
                            for (int index = averagedCharges.Count - 1; index >= 0; index--)
                            {
                                if (averagedCharges[index].OtherChargeTypeID == charge.OtherChargeTypeID)
                                {
                                    previousChargeUnitCost = 0m;
                                    // Takes the unit cost of the last charge of this type on the
                                    // first listed transaction, or zero if that transaction has
                                    // none.
                                    foreach (TransactionOtherCharge firstCharge in this.TransactionList[0].TransactionOtherChargeList)
                                    {
                                        if (firstCharge.OtherChargeTypeID == charge.OtherChargeTypeID)
                                        {
                                            previousChargeUnitCost = firstCharge.UnitCost;
                                        }
                                    }
                                    // Example: the first transaction has QtyLeft 4 and a charge at
                                    // 1.50, and this one has Qty 2, QtyLeft 2 and 3.00. That gives
                                    // (3.00 * 2 + 1.50 * 4) / (2 + 4) = 2.00.
                                    averagedCharge.UnitCost = (charge.UnitCost * transaction.Qty + previousChargeUnitCost * firstQtyLeft) / (transaction.QtyLeft + firstQtyLeft);
                                    // Tax for the same charge type accumulates across transactions
                                    // before the earlier entry is removed.
                                    averagedCharge.TaxCost = charge.TaxCost + averagedCharges[index].TaxCost;
                                    averagedCharges.Remove(averagedCharges[index]);
                                }
                            }
                        }
                        else
                        {
                            // For a first-seen charge with several transactions, unit cost 1.50,
                            // QtyLeft 4 and firstTwoQty 6 give 1.00. With a single transaction,
                            // Qty 6 and QtyLeft 4 give 1.50 * 6 / 4 = 2.25, and a QtyLeft of zero
                            // makes it throw.
                            if (this.TransactionList.Count > 1)
                            {
                                averagedCharge.UnitCost = charge.UnitCost * transaction.QtyLeft / firstTwoQty;
                            }
                            else
                            {
                                averagedCharge.UnitCost = charge.UnitCost * transaction.Qty / transaction.QtyLeft;
                            }
                            // Prorates the charge's tax to the remaining quantity, like shipping
                            // above.
                            averagedCharge.TaxCost = charge.TaxCost / transaction.Qty * transaction.QtyLeft;
                        }

                        averagedCharges.Add(averagedCharge);
                        // chargeTypeIDs may hold a type more than once; it is only used with
                        // Contains.
                        chargeTypeIDs.Add(charge.OtherChargeTypeID);
                    }
                }

                transaction.QtyLeft = 0m;
            }

            // With nothing pooled, TotalQty becomes zero while UnitCost, Shipping and TaxCost keep
            // their incoming values.
            LoadProperty(TotalQtyProperty, totalQty);
            if (totalQty > 0m)
            {
                LoadProperty(TotalQtyProperty, totalQty);
                // Weighted average: 4 left at 10.00 and 2 at 13.00 give 66 / 6 = 11.00.
                LoadProperty(UnitCostProperty, totalCost / totalQty);
                LoadProperty(ShippingProperty, totalShipping);
                LoadProperty(TaxCostProperty, totalTax);
            }

            // Appends the transaction carrying the pooled quantity, the averaged unit cost, the
            // allocated totals and the merged charges.
            this.TransactionList.AddTransactionForAvgCost(ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), totalQty, ReadProperty(UnitCostProperty), ReadProperty(ShippingProperty), ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), averagedCharges);
        }

        /// <summary>
        /// Recalculates the average cost of the part after a price adjustment.
        /// </summary>
        private void CalculateAvgCostForPriceAdjust()
        {
            decimal totalQty = 0m;
            TransactionOtherChargeList copiedCharges = TransactionOtherChargeList.NewChildTransactionOtherChargeList();

            // Always loads without the merge flag, whatever IsBeingMerged holds.
            LoadProperty(TransactionListProperty, TransactionList.GetChildInTransactionList(ReadProperty(PartIDProperty), CostingMethodType.Average, false));

            // Runs before the adjustment transaction is appended, so ReferenceTransactionID takes
            // the first existing transaction.
            if (this.TransactionList != null && this.TransactionList.Count > 0)
            {
                LoadProperty(ReferenceTransactionIDProperty, this.TransactionList[0].TransactionID);
            }

            // Shipping and TaxCost are per-unit here and are multiplied by Qty for the adjustment
            // transaction. The last argument is false, unlike in CalculateAvgCost.
            this.TransactionList.AddTransactionForAvgTransaction((InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty), ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), ReadProperty(QtyProperty), ReadProperty(UnitCostProperty), ReadProperty(QtyProperty) * ReadProperty(ShippingProperty), ReadProperty(QtyProperty) * ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), ReadProperty(ReceiptTransactionIDProperty), ReadProperty(ReferenceTransactionIDProperty), ReadProperty(TransactionOtherChargeListProperty), false);

            // Copies the caller's charges into new child objects for the averaged transaction. The
            // list must not be null here, or the loop throws.
            foreach (TransactionOtherCharge charge in this.TransactionOtherChargeList)
            {
                TransactionOtherCharge copiedCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                copiedCharge.TransactionID = charge.TransactionID;
                copiedCharge.OtherChargeTypeID = charge.OtherChargeTypeID;
                copiedCharge.Qty = charge.Qty;
                copiedCharge.UnitCost = charge.UnitCost;
                copiedCharge.TaxCost = charge.TaxCost;
                copiedCharges.Add(copiedCharge);
            }

            // Each average transaction records the adjustment's Qty rather than the transaction's
            // remaining quantity, together with that transaction's own unit cost, shipping and
            // tax. QtyLeft is then zeroed.
            foreach (Transaction transaction in this.TransactionList)
            {
                totalQty += transaction.QtyLeft;
                this.AverageTransactionList.AddAverageTransaction(transaction.TransactionID, ReadProperty(QtyProperty), transaction.UnitCost, transaction.Shipping, transaction.TaxCost);
                transaction.QtyLeft = 0m;
            }

            LoadProperty(TotalQtyProperty, totalQty);
            // Example: per-unit shipping 0.50 and tax 0.20 over a pooled quantity of 10 store
            // Shipping 5.00 and TaxCost 2.00, while UnitCost stays the adjusted price. With
            // nothing pooled, the per-unit values are kept.
            if (totalQty > 0m)
            {
                LoadProperty(TotalQtyProperty, totalQty);
                LoadProperty(ShippingProperty, totalQty * ReadProperty(ShippingProperty));
                LoadProperty(TaxCostProperty, totalQty * ReadProperty(TaxCostProperty));
            }

            // Appends the averaged transaction at the adjusted unit cost with the copied charges.
            this.TransactionList.AddTransactionForAvgCost(ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), totalQty, ReadProperty(UnitCostProperty), ReadProperty(ShippingProperty), ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), copiedCharges);
        }

        /// <summary>
        /// Sets up the average cost of a new part from a price adjustment.
        /// </summary>
        private void CalculateAvgCostForPriceAdjustNewPart()
        {
            LoadProperty(TransactionListProperty, TransactionList.GetChildInTransactionList(ReadProperty(PartIDProperty), CostingMethodType.Average, false));

            // Appends the adjustment transaction, then an average transaction with the same
            // quantity and totals but no charges.
            this.TransactionList.AddTransactionForAvgTransaction((InventoryTransactionType)ReadProperty(InventoryTransactionTypeIDProperty), ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), ReadProperty(QtyProperty), ReadProperty(UnitCostProperty), ReadProperty(QtyProperty) * ReadProperty(ShippingProperty), ReadProperty(QtyProperty) * ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), ReadProperty(ReceiptTransactionIDProperty), ReadProperty(ReferenceTransactionIDProperty), ReadProperty(TransactionOtherChargeListProperty), false);
            this.TransactionList.AddTransactionForAvgCost(ReadProperty(PartIDProperty), ReadProperty(ReferenceIDProperty), ReadProperty(QtyProperty), ReadProperty(UnitCostProperty), ReadProperty(QtyProperty) * ReadProperty(ShippingProperty), ReadProperty(QtyProperty) * ReadProperty(TaxCostProperty), InventoryTransactionStatus.Completed, ReadProperty(TransactionDateProperty), null);

            // Totals are Qty times the per-unit inputs. Unlike the other paths, no listed
            // transaction is zeroed and nothing is added to AverageTransactionList here; insert
            // does that later through AddAvgTransaction.
            LoadProperty(TotalQtyProperty, ReadProperty(QtyProperty));
            LoadProperty(ShippingProperty, ReadProperty(QtyProperty) * ReadProperty(ShippingProperty));
            LoadProperty(TaxCostProperty, ReadProperty(QtyProperty) * ReadProperty(TaxCostProperty));
        }

        /// <summary>
        /// Stores the adjusted costs in the part history of the transaction month.
        /// </summary>
        private void CreateOrUpdatePartHistory()
        {
            PartHistory partHistory;
            // Year and month come from the stored, unconverted transaction date.
            int year = ReadProperty(TransactionDateProperty).Year;
            int month = ReadProperty(TransactionDateProperty).Month;
            int partID = ReadProperty(PartIDProperty);

            // Updates the part's history row for that month if one exists; otherwise it creates
            // one keyed by part, year and month.
            if (PartHistory.IsExist(partID, year, month))
            {
                partHistory = PartHistory.Get(partID, year, month);
            }
            else
            {
                partHistory = PartHistory.NewPartHistory();
                partHistory.PartID = partID;
                partHistory.Year = year;
                partHistory.Month = month;
            }

            // With nothing averaged (TotalQty of zero) the adjustment's own Qty is used.
            decimal qty = ReadProperty(TotalQtyProperty) > 0m ? ReadProperty(TotalQtyProperty) : ReadProperty(QtyProperty);
            // UnitCost is already per unit; only tax and shipping are divided back below.
            partHistory.UnitCost = ReadProperty(UnitCostProperty);
            // Converts the stored totals back to per-unit amounts; a zero qty makes these divisions
            // throw.
            partHistory.TaxCost = ReadProperty(TaxCostProperty) / qty;
            partHistory.ShippingCost = ReadProperty(ShippingProperty) / qty;
            // Example: unit cost 4.00, tax 6.00 and shipping 3.00 over TotalQty 3 give 4 + 2 + 1 =
            // 7.000, rounded to three decimals.
            partHistory.ExtendedCost = Math.Round(ReadProperty(UnitCostProperty) + ReadProperty(TaxCostProperty) / qty + ReadProperty(ShippingProperty) / qty, 3);
            partHistory.Save();
        }

        /// <summary>
        /// Adds an average transaction for the first listed transaction using Qty. TransactionList
        /// must hold at least one entry, or the index throws.
        /// </summary>
        private void AddAvgTransaction()
        {
            Transaction firstTransaction = this.TransactionList[0];
            this.AverageTransactionList.AddAverageTransaction(firstTransaction.TransactionID, ReadProperty(QtyProperty), firstTransaction.UnitCost, firstTransaction.Shipping, firstTransaction.TaxCost);
        }

        /// <summary>
        /// Re-reads the row through the same procedure as DataPortal_Fetch. The copy's Fetch
        /// computes a fresh checksum to compare with this object's stored one.
        /// </summary>
        private void CheckConcurrency(int averageCostID)
        {
            AverageCost current = null;
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager(null))
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.AverageCostGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_AverageCostID", averageCostID));
                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader(true)))
                    {
                        if (rdr.Read())
                        {
                            current = new AverageCost(rdr);
                        }
                    }
                }
            }

            // No row means the entity no longer exists. A different checksum means the stored
            // values differ from those this object's checksum was taken from.
            if (object.Equals(current, null))
            {
                throw new DataPortalException(string.Format(StringResources.EntityNotExist, "AverageCost"), this);
            }
            if (!ReadProperty(Crc32Property).Equals(current.Crc32))
            {
                throw new DataPortalException(string.Format(StringResources.ConcurrencyException, "AverageCost"), this);
            }
        }

        #endregion // Data Access
    }
}
