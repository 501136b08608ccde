/*
 * Stores one extra charge on an order line item and keeps the encumbered amounts of the line's
 * purchase order account and credit card account in step with it. A charge is built either blank
 * through CreateChild or from a reader row. A reader-built charge also records its quantity, its
 * tax and its rounded total as they were when loaded. The parent line item drives saves: insert
 * and update first check the funding accounts and the one-charge-per-type rule, then run the
 * stored procedure. They then move the account encumbrance by the difference between the recorded
 * old total and the new one. Delete backs the recorded total out of the accounts, so each save
 * path depends on that old total being kept current.
 */
using Csla;
using Csla.Serialization;
using System;
using System.Data;
using FASTER.Application.Common;
using FASTER.Business.Vendor;
using FASTER.Business.Accounting;
using FASTER.BusinessInfo.Vendor;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Part;
using System.Transactions;

namespace FASTER.Business.Part
{
    [Serializable()]
    public class OrderOtherCharge : BusinessBase<OrderOtherCharge>
    {
        #region  Business Methods 

        /// <summary>
        /// Registered with the display name OrderDetailChargeID; the value comes only from Fetch or
        /// from the insert, which reads it back from the procedure's output parameter.
        /// </summary>
        private static readonly PropertyInfo<int> OrderOtherChargeIDProperty = RegisterProperty<int>(c => c.OrderOtherChargeID, "OrderDetailChargeID");
        public int OrderOtherChargeID
        {
            get { return GetProperty<int>(OrderOtherChargeIDProperty); }
            private set { SetProperty<int>(OrderOtherChargeIDProperty, value); }
        }
        
        private static readonly PropertyInfo<int> OrderLineItemIDProperty = RegisterProperty<int>(c => c.OrderLineItemID, "OrderLineItemID");
        public int OrderLineItemID
        {
            get { return GetProperty<int>(OrderLineItemIDProperty); }
            set { SetProperty<int>(OrderLineItemIDProperty, value); }
        }
        
        private static readonly PropertyInfo<int> OtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OtherChargeTypeID, "OtherChargeTypeID");
        public int OtherChargeTypeID
        {
            get { return GetProperty<int>(OtherChargeTypeIDProperty); }
            set { SetProperty<int>(OtherChargeTypeIDProperty, value); }
        }
        
        /// <summary>
        /// Read-only text for the charge type, filled only from the reader row and never sent back
        /// to the database.
        /// </summary>
        private static readonly PropertyInfo<string> OtherChargeTypeProperty = RegisterProperty<string>(c => c.OtherChargeType, "OtherChargeType");
        public string OtherChargeType
        {
            get { return GetProperty<string>(OtherChargeTypeProperty); }
        }

        /// <summary>
        /// Holds the type ID as loaded, so CheckUpdate can tell whether the type was changed and
        /// only then repeat the duplicate-type check.
        /// </summary>
        private static readonly PropertyInfo<int> OriginalOtherChargeTypeIDProperty = RegisterProperty<int>(c => c.OriginalOtherChargeTypeID, "Original OtherChargeTypeID");
        public int OriginalOtherChargeTypeID
        {
            get { return GetProperty<int>(OriginalOtherChargeTypeIDProperty); }
        }
        
        private static readonly PropertyInfo<decimal> UnitPriceProperty = RegisterProperty<decimal>(c => c.UnitPrice, "UnitPrice");
        public decimal UnitPrice
        {
            get { return GetProperty<decimal>(UnitPriceProperty); }
            set { SetProperty<decimal>(UnitPriceProperty, value); }
        }
        
        private static readonly PropertyInfo<decimal> EffectiveTaxRateProperty = RegisterProperty<decimal>(c => c.EffectiveTaxRate, "EffectiveTaxRate");
        public decimal EffectiveTaxRate
        {
            get { return GetProperty<decimal>(EffectiveTaxRateProperty); }
            set { SetProperty<decimal>(EffectiveTaxRateProperty, value); }
        }

        /// <summary>
        /// Sent to the database as set, except that on update CalculateTaxCost may first rescale it
        /// to the parent's quantity.
        /// </summary>
        private static readonly PropertyInfo<decimal> TaxCostProperty = RegisterProperty<decimal>(c => c.TaxCost);
        public decimal TaxCost
        {
            get { return GetProperty<decimal>(TaxCostProperty); }
            set { SetProperty<decimal>(TaxCostProperty, value); }
        }

        private static readonly PropertyInfo<int> CreatedUserIDProperty = RegisterProperty<int>(c => c.CreatedUserID, "CreatedUserID");
        public int CreatedUserID
        {
            get { return GetProperty<int>(CreatedUserIDProperty); }
            private set { SetProperty<int>(CreatedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<int> ModifiedUserIDProperty = RegisterProperty<int>(c => c.ModifiedUserID, "ModifiedUserID");
        public int ModifiedUserID
        {
            get { return GetProperty<int>(ModifiedUserIDProperty); }
            private set { SetProperty<int>(ModifiedUserIDProperty, value); }
        }

        private static readonly PropertyInfo<Nullable<int>> PurchaseOrderIDProperty = RegisterProperty<Nullable<int>>(c => c.PurchaseOrderID, "PurchaseOrderID");
        public Nullable<int> PurchaseOrderID
        {
            get { return GetProperty<Nullable<int>>(PurchaseOrderIDProperty); }
            set { SetProperty<Nullable<int>>(PurchaseOrderIDProperty, value); }
        }

        /// <summary>
        /// Fetch uses this quantity for the old total, while GetOtherChargeTotal multiplies by the
        /// parent line item's OrderQty instead.
        /// </summary>
        private static readonly PropertyInfo<decimal> OrderQtyProperty = RegisterProperty<decimal>(c => c.OrderQty, "OrderQty");
        public decimal OrderQty
        {
            get { return GetProperty<decimal>(OrderQtyProperty); }
            set { SetProperty<decimal>(OrderQtyProperty, value); }
        }

        /// <summary>
        /// The charge's total as loaded or last saved, rounded to 3 places: qty 2 at 10.00 plus 1.50 tax gives
        /// 21.500. Saves and deletes take this amount back off the account before adding the new
        /// one.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldOrderOtherChargeTotalProperty = RegisterProperty<decimal>(c => c.OldOrderOtherChargeTotal, "OldOrderOtherChargeTotal");
        public decimal OldOrderOtherChargeTotal
        {
            get { return GetProperty<decimal>(OldOrderOtherChargeTotalProperty); }
        }

        /// <summary>
        /// Quantity as loaded by Fetch; together with OldOtherChargeTaxCost it gives
        /// CalculateTaxCost the tax for one unit, and both stay 0 on a new charge, which turns that
        /// rescaling off.
        /// </summary>
        private static readonly PropertyInfo<decimal> OldOrderQtyTotalProperty = RegisterProperty<decimal>(c => c.OldOrderQtyTotal);
        public decimal OldOrderQtyTotal
        {
            get { return GetProperty<decimal>(OldOrderQtyTotalProperty); }
        }

        private static readonly PropertyInfo<decimal> OldOtherChargeTaxCostProperty = RegisterProperty<decimal>(c => c.OldOtherChargeTaxCost);
        public decimal OldOtherChargeTaxCost
        {
            get { return GetProperty<decimal>(OldOtherChargeTaxCostProperty); }
        }

        #endregion

        #region  Authorization Rules 

        private static void AddObjectAuthorizationRules()
        {
        }

        /// <summary>
        /// All four Can checks return true without looking at the user, and the rule registration
        /// method above adds no rules.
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

        #endregion

        #region  Factory Methods  

        /// <summary>
        /// Factory method. Creates a new <see cref="OrderOtherCharge"/> object.
        /// </summary>
        /// <returns>A reference to the created <see cref="OrderOtherCharge"/> object.</returns>
        public static OrderOtherCharge NewOrderOtherCharge()
        {
            // Runs Child_Create, leaving a new charge with ID 0 and every old value at 0, so its
            // first save inserts it and encumbers its full total.
            return DataPortal.CreateChild<OrderOtherCharge>();
        }

        /// <summary>
        /// Factory method. Loads an <see cref="OrderOtherCharge"/> object, based on given parameters.
        /// </summary>
        /// <param name="orderOtherChargeID">The OrderOtherChargeID parameter of the OrderOtherCharge to fetch.</param>
        /// <returns>A reference to the fetched <see cref="OrderOtherCharge"/> object.</returns>
        internal static OrderOtherCharge GetOrderOtherCharge(int orderOtherChargeID)
        {
            // Runs Child_Fetch with the given ID, which throws a DataPortalException when no row
            // comes back.
            return DataPortal.FetchChild<OrderOtherCharge>(orderOtherChargeID);
        }

        private OrderOtherCharge()
        { /* Require use of factory methods */ }

        /// <summary>
        /// Factory method. Loads a <see cref="OrderOtherCharge"/> object from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader to use.</param>
        /// <returns>A reference to the fetched <see cref="OrderOtherCharge"/> object.</returns>
        internal static OrderOtherCharge NewOrderOtherCharge(NullableDataReader rdr)
        {
            // Used by OrderOtherChargeList for each reader row; the child is marked old, so saving
            // it later goes through update or delete rather than insert.
            return DataPortal.CreateChild<OrderOtherCharge>(rdr);
        }

        #endregion

        #region  Data Access 

        /// <summary>
        /// Loads default values for the <see cref="OrderOtherCharge"/> object properties.
        /// </summary>
        protected override void Child_Create()
        {
            LoadProperty<int>(OrderOtherChargeIDProperty, 0);
        }

        /// <summary>
        /// Loads a <see cref="OrderOtherCharge"/> object from the database, based on given criteria.
        /// </summary>
        /// <param name="criteria">The Order Other Charge ID.</param>
        private void Child_Fetch(int criteria)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                    "Inventory.OrderOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderOrderChargeID", criteria));

                    using (NullableDataReader rdr = new NullableDataReader(cmd.ExecuteReader()))
                    {
                        // A missing row is treated as an error rather than returning an empty
                        // object.
                        if (rdr.Read())
                            Fetch(rdr);
                        else
                            throw new DataPortalException(ExceptionResources.OrderOtherChargeGet, this);
                    }
                }
            }
        }

        /// <summary>
        /// Loads a <see cref="OrderOtherCharge"/> object from the given DataReader.
        /// </summary>
        /// <param name="rdr">The DataReader to use.</param>
        private void Child_Create(NullableDataReader rdr)
        {
            Child_Create();

            // MarkOld comes before Fetch so the loaded row counts as existing data and is later
            // saved through Child_Update or Child_DeleteSelf.
            MarkOld();
            Fetch(rdr);
        }

        private void Fetch(NullableDataReader rdr)
        {
            LoadProperty<int>(OrderOtherChargeIDProperty, rdr.GetInt32("OrderOtherChargeID"));
            LoadProperty<int>(OrderLineItemIDProperty, rdr.GetInt32("OrderLineItemID"));
            LoadProperty<int>(OtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            // The same column fills OriginalOtherChargeTypeID, giving CheckUpdate a baseline to
            // compare the edited type against.
            LoadProperty<int>(OriginalOtherChargeTypeIDProperty, rdr.GetInt32("OtherChargeTypeID"));
            LoadProperty<string>(OtherChargeTypeProperty, rdr.GetString("OtherChargeType"));
            LoadProperty<decimal>(OrderQtyProperty, rdr.GetDecimal("OrderQty"));
            LoadProperty<Nullable<int>>(PurchaseOrderIDProperty, rdr.GetNullableInt32("PurchaseOrderID"));
            LoadProperty<decimal>(UnitPriceProperty, rdr.GetDecimal("UnitPrice"));
            LoadProperty<decimal>(EffectiveTaxRateProperty, rdr.GetDecimal("EffectiveTaxRate"));
            LoadProperty<decimal>(TaxCostProperty, rdr.GetDecimal("TaxCost"));

            // Uses this charge's own OrderQty: 3 at 4.1234 plus tax 0.60 gives 12.3702 + 0.60 =
            // 12.9702, rounded to 12.970.
            decimal oldOrderOtherChargeTotal = Math.Round((ReadProperty<decimal>(OrderQtyProperty) *
                                                              ReadProperty<decimal>(UnitPriceProperty)) +
                                                              ReadProperty<decimal>(TaxCostProperty), 3);

            LoadProperty<decimal>(OldOrderOtherChargeTotalProperty, oldOrderOtherChargeTotal);
            // The loaded quantity and tax are kept apart from the editable ones so
            // CalculateTaxCost can derive a per-unit tax after the parent changes quantity.
            LoadProperty<decimal>(OldOrderQtyTotalProperty, ReadProperty<decimal>(OrderQtyProperty));
            LoadProperty<decimal>(OldOtherChargeTaxCostProperty, ReadProperty<decimal>(TaxCostProperty));

            // Leaves each loaded charge dirty, so saving the parent runs Child_Update for it and
            // the tax and account amounts are recalculated against the parent's current quantity.
            MarkDirty(true);
        }

        /// <summary>
        /// Inserts a new <see cref="OrderOtherCharge"/> object in the database.
        /// </summary>
        private void Child_Insert(OrderLineItem parent)
        {
            // Assignments inside this block are not blocked or validated by property authorization
            // or business rules.
            using (BypassPropertyChecks)
            {
                // The parent ID is set first because GetTotalOtherCharges and CheckInsert below
                // both look up by OrderLineItemID.
                OrderLineItemID = parent.OrderLineItemID;
                CreatedUserID = ModifiedUserID = Function.GetCurrentUserID();

                using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    // Line total for the limit checks: the parent's quantity times price plus
                    // shipping and tax, rounded to 3 places, plus the other charges already stored
                    // for the line; 2 x 50.00 + 5.00 + 8.25 = 113.25, plus 10.00 of stored charges
                    // gives 123.25.
                    decimal orderLineItemTotal = Math.Round((parent.OrderQty * parent.UnitPrice) + parent.Shipping + parent.TaxCost, 3) + GetTotalOtherCharges();
                    
                    // The account and duplicate checks all run before the insert, so a charge that
                    // fails any of them throws before anything is written.
                    if (parent.CreditCardAccountID.HasValue)
                    {
                        CheckCreditCardAccountAvailableAmount(parent.CreditCardAccountID.Value, orderLineItemTotal, parent);
                    }

                    if (parent.PurchaseOrderAccountID.HasValue)
                    {
                        CheckPurchaseOrderAccountAvailableAmount(parent.PurchaseOrderAccountID.Value, orderLineItemTotal, parent);
                    }

                    // Refuses a second charge of the same type on the same line item.
                    CheckInsert(OtherChargeTypeID, OrderLineItemID);

                    using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                        "Inventory.OrderOtherChargeInsert"))
                    {
                        SetParameters(ctx, cmd);
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_OrderOtherChargeID", DbType.Int32));
                        cmd.Parameters.Add(ctx.CreateOutParameter("@p_CreatedDate", DbType.DateTime));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_CreatedUserID", CreatedUserID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", OrderLineItemID));
                        cmd.Parameters.Add(ctx.CreateParameter("@p_EffectiveTaxRate", EffectiveTaxRate));

                        Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                                                   true,
                                                   ExceptionResources.OrderOtherChargeNew,
                                                   this);

                        // The new ID is read from the output parameter once the row count check
                        // has passed.
                        OrderOtherChargeID = (int)cmd.Parameters["@p_OrderOtherChargeID"].Value;

                        if (parent.PurchaseOrderAccountID.HasValue)
                        {
                            PurchaseOrderAccount po = PurchaseOrderAccount.Get(Convert.ToInt32(parent.PurchaseOrderAccountID), true);

                            if (po != null)
                            {
                                // The purchase order account's encumbrance grows by this charge's
                                // full total, computed with the parent's quantity.
                                po.Encumbered += GetOtherChargeTotal(parent);
                                po = po.Save();
                            }
                        }

                        if (parent.CreditCardAccountID.HasValue)
                        {
                            CreditCardAccount cc = CreditCardAccount.Get(Convert.ToInt32(parent.CreditCardAccountID));

                            if (cc != null)
                            {
                                cc.Encumbered += GetOtherChargeTotal(parent);
                                // Unlike the encumbrance, LineItemCost is overwritten, not added
                                // to, with this charge's total before the card account is saved.
                                cc.LineItemCost = GetOtherChargeTotal(parent);
                                cc = cc.Save();
                            }
                        }                                            
                        // Records the saved total as the old one, so a later update or delete
                        // backs out exactly what was encumbered here.
                        LoadProperty<decimal>(OldOrderOtherChargeTotalProperty, GetOtherChargeTotal(parent));
                    }
                }
            }
        }

        /// <summary>
        /// Updates in the database all changes made to the <see cref="OrderOtherCharge"/> object.
        /// </summary>
        private void Child_Update(OrderLineItem parent)
        {
            // Tax is rescaled to the parent's quantity first, so the limit checks, the stored
            // TaxCost and the new total all use the adjusted figure.
            CalculateTaxCost(parent);

            LoadProperty<int>(ModifiedUserIDProperty, Function.GetCurrentUserID());

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                // Since old total is being subtracted the opposite is happening.
                decimal orderLineItemTotal = Math.Round((parent.OrderQty * parent.UnitPrice) + parent.Shipping + parent.TaxCost, 3) + GetTotalOtherCharges() - OldOrderOtherChargeTotal;

                // The subtraction leaves the line total without this charge's recorded total:
                // 123.25 for the line plus 30.00 of stored charges, of which 12.00 is this one,
                // gives 141.25, and the checks add the new total back on.
                if (parent.CreditCardAccountID.HasValue)
                {
                    CheckCreditCardAccountAvailableAmount(parent.CreditCardAccountID.Value, orderLineItemTotal, parent);
                }

                if (parent.PurchaseOrderAccountID.HasValue)
                {
                    CheckPurchaseOrderAccountAvailableAmount(parent.PurchaseOrderAccountID.Value, orderLineItemTotal, parent);
                }
                
                // Reads the backing fields directly; the duplicate check inside runs only when the
                // type ID differs from the one loaded.
                CheckUpdate(ReadProperty<int>(OtherChargeTypeIDProperty), ReadProperty<int>(OrderLineItemIDProperty));

                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                       "Inventory.OrderOtherChargeUpdate"))
                {
                    SetParameters(ctx, cmd);
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderOtherChargeID", ReadProperty<int>(OrderOtherChargeIDProperty)));

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(),
                                               true,
                                               ExceptionResources.OrderOtherChargeUpdate,
                                               this);

                    if (parent.PurchaseOrderAccountID.HasValue)
                    {
                        PurchaseOrderAccount po = PurchaseOrderAccount.Get(Convert.ToInt32(parent.PurchaseOrderAccountID), true);

                        if (po != null)
                        {
                            // Encumbrance moves by the difference only: old 12.00 and new 15.00 on
                            // 500.00 encumbered gives 503.00.
                            po.Encumbered = (po.Encumbered - ReadProperty<decimal>(OldOrderOtherChargeTotalProperty)) + GetOtherChargeTotal(parent);
                            po = po.Save();
                        }
                    }

                    if (parent.CreditCardAccountID.HasValue)
                    {
                        CreditCardAccount cc = CreditCardAccount.Get(Convert.ToInt32(parent.CreditCardAccountID));

                        if (cc != null)
                        {
                            cc.Encumbered = (cc.Encumbered - ReadProperty<decimal>(OldOrderOtherChargeTotalProperty)) + GetOtherChargeTotal(parent);
                            // On the card account LineItemCost receives only the change, 3.00 in
                            // that example, not the new total as on insert.
                            cc.LineItemCost = GetOtherChargeTotal(parent) - ReadProperty<decimal>(OldOrderOtherChargeTotalProperty);
                            cc = cc.Save();
                        }
                    }

                    // The new total becomes the old one for the next update or delete.
                    LoadProperty<decimal>(OldOrderOtherChargeTotalProperty, GetOtherChargeTotal(parent));
                    
                }
            }
        }

        /// <summary>
        /// Parameters shared by insert and update, each of which adds its own ID and audit fields;
        /// the modified date comes back as an output parameter and the context info carries the
        /// current user's identity name.
        /// </summary>
        private void SetParameters(ZennotiaConnectionManager ctx, CommandWrapper cmd)
        {
            using (BypassPropertyChecks)
            {
                cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", OtherChargeTypeID));
                cmd.Parameters.Add(ctx.CreateParameter("@p_UnitPrice", UnitPrice));
                cmd.Parameters.Add(ctx.CreateParameter("@p_TaxCost", TaxCost));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ModifiedUserID", ModifiedUserID));
                cmd.Parameters.Add(ctx.CreateOutParameter("@p_ModifiedDate", DbType.DateTime));
                cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));
            }
        }

        /// <summary>
        /// Self deletes the <see cref="OrderOtherCharge"/> object from database.
        /// </summary>
        private void Child_DeleteSelf(OrderLineItem orderLineItem)
        {
            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure,
                                                                    "Inventory.OrderOtherChargeDelete"))
                {                
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderOtherChargeID", ReadProperty<int>(OrderOtherChargeIDProperty)));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_ContextInfo", Csla.ApplicationContext.User.Identity.Name));

                    // The accounts are adjusted and saved before the delete command executes,
                    // using the total recorded at load or last save rather than a fresh
                    // calculation.
                    if (orderLineItem.PurchaseOrderAccountID.HasValue)
                    {
                        PurchaseOrderAccount po = PurchaseOrderAccount.Get(Convert.ToInt32(orderLineItem.PurchaseOrderAccountID), true);

                        if (po != null)
                        {
                            po.Encumbered -= ReadProperty<decimal>(OldOrderOtherChargeTotalProperty);
                            po = po.Save();
                        }
                    }

                    if (orderLineItem.CreditCardAccountID.HasValue)
                    {
                        CreditCardAccount cc = CreditCardAccount.Get(Convert.ToInt32(orderLineItem.CreditCardAccountID));

                        if (cc != null) 
                        {
                            cc.Encumbered -= ReadProperty<decimal>(OldOrderOtherChargeTotalProperty);
                            // The card's LineItemCost is reduced by the same recorded amount.
                            cc.LineItemCost -= ReadProperty<decimal>(OldOrderOtherChargeTotalProperty);
                            cc = cc.Save();
                        }
                    }

                    Function.CheckRowsAffected(cmd.ExecuteNonQuery(), 
                                               true, 
                                               ExceptionResources.OrderOtherChargeDelete, 
                                               this);
                    
                }
            }
        }

        /// <summary>
        /// Checks whther or not to allow insertion.
        /// </summary>
        private void CheckInsert(int otherChargeTypeID, int orderLineItemID)
        {
            // Asks the get procedure for a charge with this type on this line item; any non-null
            // scalar means one exists and the insert is refused with a DataPortalException, while
            // an empty result lets it through.
            Boolean found = false;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderOtherChargeGet"))
                {
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OtherChargeTypeID", otherChargeTypeID));
                    cmd.Parameters.Add(ctx.CreateParameter("@p_OrderLineItemID", orderLineItemID));

                    found = !Equals(cmd.ExecuteScalar(), null);
                }
            }

            if (found)
                throw new DataPortalException(StringResources.EntityExist, this);
        }

        /// <summary>
        /// Checks whether or not to allow update
        /// </summary>
        private void CheckUpdate(int otherChargeTypeID, int orderLineItemID)
        {
            // GetChangeState compares the loaded type ID with the current one; NoChange skips all
            // checking, and the duplicate check runs only for Change.
            ChangeState state = Function.GetChangeState(ReadProperty<int>(OriginalOtherChargeTypeIDProperty), otherChargeTypeID);

            if (state.Equals(ChangeState.NoChange))
                return;

            using (ZennotiaConnectionManager ctx = ZennotiaConnectionManager.GetMultiTennantManager())
            {
                using (CommandWrapper cmd = ctx.CreateCommand(CommandType.StoredProcedure, "Inventory.OrderOtherChargeGet"))
                {
                    if (state.Equals(ChangeState.Change))
                        CheckInsert(otherChargeTypeID, orderLineItemID);
                }
            }
        }

        /// <summary>
        /// Checks only growth: the old total minus the new one is negative only when the charge
        /// went up; old 12.00 and new 15.00 give -3.00, so 3.00 must not exceed the available
        /// amount and the line total plus 15.00 must not exceed the maximum purchase limit, while a
        /// charge that shrinks or stays the same passes both.
        /// </summary>
        private void CheckPurchaseOrderAccountAvailableAmount(int purchaseOrderAccountID, decimal lineItemTotal, OrderLineItem parent)
        {
            PurchaseOrderAccountInfo po = PurchaseOrderAccountInfo.GetInfo(purchaseOrderAccountID);

            // Subtract old value
            decimal currentOtherChargeTotal = ReadProperty<decimal>(OldOrderOtherChargeTotalProperty) - GetOtherChargeTotal(parent);

            if (currentOtherChargeTotal < 0M)
            {
                currentOtherChargeTotal = (-1 * currentOtherChargeTotal);
                if (currentOtherChargeTotal > po.AvailableAmount)
                {
                    throw new Exception(StringResources.PurchaseOrderOtherChargeReceiveInsufficientFunds);
                }

                if ((lineItemTotal + GetOtherChargeTotal(parent)) > po.MaxPurchaseLimit)
                {
                    throw new Exception(StringResources.PurchaseOrderOtherChargeExceedMaxPurchaseLimit);
                }
            }
        }

        /// <summary>
        /// Same rules as the purchase order check, applied to the credit card account's available
        /// amount and maximum purchase limit, with the card-specific messages.
        /// </summary>
        private void CheckCreditCardAccountAvailableAmount(int creditCardAccountID, decimal lineItemTotal, OrderLineItem parent)
        {
            CreditCardAccountInfo cc = CreditCardAccountInfo.GetInfo(creditCardAccountID);

            // Subtract old value
            decimal currentOtherChargeTotal = ReadProperty<decimal>(OldOrderOtherChargeTotalProperty) - GetOtherChargeTotal(parent);

            if (currentOtherChargeTotal < 0M)
            {
                currentOtherChargeTotal = (-1 * currentOtherChargeTotal);
                if (currentOtherChargeTotal > cc.AvailableAmount)
                {
                    throw new Exception(StringResources.CreditCardOtherChargeReceiveInsufficientFunds);
                }

                if ((lineItemTotal + GetOtherChargeTotal(parent)) > cc.MaxPurchaseLimit)
                {
                    throw new Exception(StringResources.CreditCardOtherChargeExceedMaxPurchaseLimit);
                }
            }
        }

        /// <summary>
        /// Reads the line item's info by OrderLineItemID and adds its other-charge subtotal and
        /// other-charge taxes, so OrderLineItemID must be set before this is called.
        /// </summary>
        private decimal GetTotalOtherCharges()
        {
            OrderLineItemInfo li = OrderLineItemInfo.GetInfo(OrderLineItemID, false, true);

            return li.OrderLineItemOtherChargeSubtotal + li.OrderLineItemOtherChargeTaxes;
        }

        /// <summary>
        /// Uses the parent's OrderQty with this charge's price and tax: parent quantity 3, price
        /// 5.00 and tax 0.45 give 15.450.
        /// </summary>
        private decimal GetOtherChargeTotal(OrderLineItem parent)
        {
            using (BypassPropertyChecks)
            {
                return Math.Round((parent.OrderQty * UnitPrice) + TaxCost, 3);
            }
        }

        /// <summary>
        /// Loaded with quantity 2 and tax 1.50 gives 0.75 per unit, so with the parent at quantity
        /// 4 the tax becomes 3.000; when the loaded quantity or tax is 0, as on a new charge,
        /// TaxCost is left unchanged and no division happens.
        /// </summary>
        private void CalculateTaxCost(OrderLineItem parent)
        {
            using (BypassPropertyChecks)
            {
                // This method should be run from an object in the Parts namespace and an object in the 
                // Parts namespace cannot change the qty of the OtherCharge object, which is why this method is
                // being used to change the TaxCost property based on the new OrderQty set by the parent object
                // if the OtherCharge also exists in the TaxSchedule.

                if (OldOrderQtyTotal != 0M && OldOtherChargeTaxCost != 0M)
                {
                    // Get 1 qty tax amount.
                    decimal singleItemTaxCost = OldOtherChargeTaxCost / OldOrderQtyTotal;
                    TaxCost = Math.Round((parent.OrderQty * singleItemTaxCost), 3);
                }
            }
        }

        #endregion
    }
}
