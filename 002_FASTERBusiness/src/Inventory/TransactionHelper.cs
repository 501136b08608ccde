/*
 * Keeps a per-part ledger of inventory cost layers: In rows hold Qty, QtyLeft, unit cost,
 * shipping, tax and other charges, and Out, Fill and related rows draw QtyLeft from them in list
 * order, each priced from the layer it draws. Most methods re-read the CostingMethod setting and
 * either create AverageCost records (moving average) or write Transaction rows directly. A change
 * to a receipt's cost, quantity or charges is pushed down a chain of averages and then into
 * issues, returns, transfers and fuel. Each next level comes from calling
 * AverageTransactionList.Get with the last average's row until nothing returns. Issues and fuel
 * already on a statement get billing adjustments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.BusinessInfo.Part;
using Csla.Data;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Accounting;
using FASTER.Application.TableLookup;
using FASTER.Business.Accounting;
using FASTER.Business.Helper;
using FASTER.BusinessInfo.Helper;
using FASTER.Business.Maintenance;
using FASTER.Business.Fuel;
using FASTER.Business.Parts.VendorReturn;
using FASTER.Application.FieldConfiguration;

namespace FASTER.Business.Inventory
{
    /// <summary>
    /// Every member is static and the class declares no fields, so each call works only on the
    /// objects it fetches, changes and saves itself; calls share no in-memory state.
    /// </summary>
    [Serializable()]
    public class TransactionHelper : BusinessBase<TransactionHelper>
    {
        /// <summary>
        /// Records a CostAdjustment In entry at a new price. Under moving average it saves an
        /// AverageCost with shipping and tax as given and, for an existing part, other charges
        /// copied from the last moving-average receipt. Under any other setting it writes a
        /// Transaction layer whose shipping and tax are multiplied by qty. Beforehand it empties
        /// every open layer the lookup returns when transactionID is 0; afterwards, for an existing
        /// part, it empties the single layer named by transactionID.
        /// </summary>
        public static void CreateTransactionForPriceAdjustment(DateTime utcTransactionDate, int partID, int transactionReferenceID, decimal qty, decimal unitCost, decimal shipping, decimal taxCost, bool isNewPart, int transactionID, int? receiptTransactionID)
        {
            try
            {
                // Starts empty. Under moving average it stays empty for a new part or when the
                // last receipt has no charges; the FIFO/LIFO branch replaces it when a layer is
                // named.
                TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();

                // The setting is parsed with Convert.ToInt32 on every call; any value other than
                // MovingAverage takes the Transaction branch below.
                if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value) == (int)CostingMethodType.MovingAverage)
                {
                    AverageCost averageCost = AverageCost.NewAverageCost();
                    averageCost.InventoryTransactionTypeID = (int)InventoryTransactionType.CostAdjustment;
                    averageCost.ReferenceID = transactionReferenceID;
                    averageCost.Qty = qty;
                    averageCost.TransactionDate = utcTransactionDate;
                    averageCost.PartID = partID;
                    averageCost.UnitCost = unitCost;
                    averageCost.Shipping = shipping;
                    // Shipping and tax go to the AverageCost as passed, while the Transaction
                    // branch multiplies them by qty: with shipping 2 and qty 10 the AverageCost
                    // gets 2 and a Transaction layer would get 20.
                    averageCost.TaxCost = taxCost;

                    if (isNewPart == false)
                    {
                        // Other charges are taken from the last moving-average PartsReceived
                        // transaction of the part, and its Qty is the base for prorating their
                        // tax.
                        TransactionInfo averageCostTransactionInfo = TransactionInfo.GetLastMovingAverageTransactionInfo(partID, (int)(InventoryTransactionType.PartsReceived));
                        TransactionOtherChargeList transactionOtherList = TransactionOtherChargeList.GetTransactionOtherChargeList(averageCostTransactionInfo.TransactionID);

                        if (transactionOtherList.Count > 0 && transactionOtherList != null)
                        {
                            foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherList)
                            {
                                TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                                newTransactionOtherCharge.OtherChargeTypeID = transactionOtherCharge.OtherChargeTypeID;
                                newTransactionOtherCharge.UnitCost = transactionOtherCharge.UnitCost;
                                // Unit cost is copied per unit, but tax is a total on the source
                                // and is rescaled: source tax 12 on a Qty of 4 is 3 per unit, so
                                // an adjustment of 10 gets 30. A source Qty of 0 makes this
                                // division throw, and the catch below wraps it.
                                newTransactionOtherCharge.TaxCost = (qty) * (transactionOtherCharge.TaxCost / averageCostTransactionInfo.Qty);
                                transactionOtherChargeList.Add(newTransactionOtherCharge);
                            }
                        }
                    }

                    averageCost.TransactionOtherChargeList = transactionOtherChargeList;

                    averageCost.IsFromPriceAdjustment = true;
                    averageCost.IsForNewPart = isNewPart;
                    averageCost.Save();
                }
                else
                {
                    // With no layer named, every layer the lookup returns for the part with
                    // QtyLeft above zero is emptied and saved one by one before the new layer is
                    // created, so later draws no longer take stock from them.
                    if (transactionID == 0)
                    {
                        TransactionInfoList remainingLayers = TransactionInfoList.GetReceiveInTransactionInfoList(partID, CostingMethodType.FIFOLIFO, (int)InventoryTransactionType.CostAdjustment);
                        foreach (TransactionInfo transactionInfo in remainingLayers.Where(w => w.QtyLeft > 0))
                        {
                            Transaction updateTransaction = Transaction.Get(transactionInfo.TransactionID);
                            updateTransaction.QtyLeft = 0;
                            updateTransaction.Save();
                        }
                    }
                    Transaction transaction = Transaction.NewTransaction();
                    transaction.InventoryTransactionTypeID = (int)InventoryTransactionType.CostAdjustment;
                    transaction.TransactionDate = utcTransactionDate;

                    // A fresh list is assigned up front, so the new layer carries no other charges
                    // unless a layer is named below.
                    transaction.TransactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();

                    if (transactionID != 0)
                    {
                        transaction.ReferenceTransactionID = transactionID;

                        // Charges are copied from the named layer. Tax is rescaled by each
                        // charge's own Qty rather than by a transaction Qty as in the
                        // moving-average branch: a charge with tax 8 on Qty 4 is 2 per unit, or 14
                        // for qty 7.
                        transactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(transactionID);
                        if (transactionOtherChargeList != null && transactionOtherChargeList.Count > 0)
                        {
                            foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList)
                            {
                                TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                                newTransactionOtherCharge.OtherChargeTypeID = transactionOtherCharge.OtherChargeTypeID;
                                newTransactionOtherCharge.Qty = transactionOtherCharge.Qty;
                                newTransactionOtherCharge.UnitCost = transactionOtherCharge.UnitCost;
                                newTransactionOtherCharge.TaxCost = (qty) * (transactionOtherCharge.TaxCost / transactionOtherCharge.Qty);
                                transaction.TransactionOtherChargeList.Add(newTransactionOtherCharge);
                            }
                        }
                    }
                    // The receipt link may be null; it is stored as given.
                    transaction.ReceiptTransactionID = receiptTransactionID;
                    transaction.PartID = partID;
                    transaction.ReferenceID = transactionReferenceID;
                    transaction.UnitCost = unitCost;
                    // Shipping and tax arrive per unit and are stored as line totals: shipping 1.5
                    // for qty 4 is stored as 6.
                    transaction.Shipping = (shipping * qty);
                    transaction.TaxCost = (taxCost * qty);
                    transaction.Qty = qty;
                    // QtyLeft starts at the full qty, so the whole adjusted quantity can be drawn
                    // at the new cost.
                    transaction.QtyLeft = qty;
                    transaction.InOutStatus = (int)InventoryTransactionStatus.In;
                    transaction.Save();

                    // The named layer is emptied only after the new layer has been saved, and only
                    // for an existing part; for a new part it keeps its QtyLeft.
                    if (isNewPart == false && transactionID > 0)
                    {
                        Transaction updateTransaction = Transaction.Get(transactionID);
                        updateTransaction.QtyLeft = 0;
                        updateTransaction.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure at any step is rethrown as a DataPortalException carrying the
                // perpetual-inventory message, with the original exception kept as the inner one.
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Adds stock as an In entry at the costs the caller gives. Only an AssetIn gets other
        /// charges, read from the receive other charges of transactionReferenceID. The same list is
        /// attached to the AverageCost under moving average, or otherwise to the new Transaction
        /// layer, whose QtyLeft starts at qty. Shipping and tax are stored as passed in both
        /// branches.
        /// </summary>
        public static void CreateInventoryInTransaction(InventoryTransactionType partTransactionStatus, DateTime utcTransactionDate, int partID, int transactionReferenceID, decimal qty, decimal unitCost, decimal shipping, decimal taxCost)
        {
            decimal otherCharges;
            otherCharges = 0.00M;
            try
            { 
                TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();

                if (partTransactionStatus == InventoryTransactionType.AssetIn)
                {
                    // For AssetIn the reference is the receive line whose charges are loaded;
                    // every other type gets the empty list.
                    foreach (ReceiveOtherChargeInfo receiveOtherChargeInfo in ReceiveOtherChargeInfoList.GetReceiveOtherChargeInfoList(transactionReferenceID))
                    {
                        // Each charge becomes a per-unit cost: a UnitPrice of 12 with a
                        // UnitMultiplier of 4 gives 3. The AppliedTaxRate is handed on unchanged
                        // as the charge's tax figure.
                        otherCharges = (receiveOtherChargeInfo.UnitPrice / receiveOtherChargeInfo.UnitMultiplier);
                        transactionOtherChargeList.AddTransactionOtherCharge(receiveOtherChargeInfo.OtherChargeTypeID, otherCharges, receiveOtherChargeInfo.AppliedTaxRate);
                    }
                }

                if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value) == (int)CostingMethodType.MovingAverage)
                {
                    AverageCost averageCost = AverageCost.NewAverageCost();
                    averageCost.InventoryTransactionTypeID = (int)partTransactionStatus;
                    averageCost.ReferenceID = transactionReferenceID;
                    averageCost.Qty = qty;
                    averageCost.TransactionDate = utcTransactionDate;
                    averageCost.PartID = partID;
                    averageCost.UnitCost = unitCost;
                    averageCost.Shipping = shipping;
                    averageCost.TaxCost = taxCost;
                    averageCost.TransactionOtherChargeList = transactionOtherChargeList;
                    averageCost.Save();
                }
                else
                {
                    // Under FIFO/LIFO the receipt becomes a new layer directly, with the full qty
                    // available for later draws.
                    Transaction transaction = Transaction.NewTransaction();
                    transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
                    transaction.TransactionDate = utcTransactionDate;
                    transaction.PartID = partID;
                    transaction.ReferenceID = transactionReferenceID;
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = shipping;
                    transaction.TaxCost = taxCost;
                    transaction.Qty = qty;
                    transaction.QtyLeft = qty;
                    transaction.InOutStatus = (int)InventoryTransactionStatus.In;
                    transaction.TransactionOtherChargeList = transactionOtherChargeList;
                    transaction.Save();
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Adds stock by an AdjustmentIn priced from an earlier layer rather than from caller
        /// costs. Under moving average the source is the last moving-average PartsReceived
        /// transaction and its other charges are copied. Otherwise the source is the In layer this
        /// lookup returns, and the new layer's receipt link is set so it leads back to a
        /// receipt-type row. In both branches shipping and tax are rescaled from the source's
        /// totals to the adjusted qty.
        /// </summary>
        public static void CreateInventoryInTransaction(int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate)
        {
            try
            {
                // Read once here and reused for the branch below.
                int costingMethod = Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
                TransactionOtherChargeList transactionOtherList = null;
                TransactionInfo transactionInfo = null;

                if (costingMethod == (int)CostingMethodType.MovingAverage)
                {
                    AverageCost averageCost = AverageCost.NewAverageCost();
                    averageCost.InventoryTransactionTypeID = (int)InventoryTransactionType.AdjustmentIn;
                    averageCost.ReferenceID = transactionReferenceID;
                    averageCost.Qty = qty;
                    averageCost.PartID = partID;


                    transactionInfo = TransactionInfo.GetLastMovingAverageTransactionInfo(partID, (int)(InventoryTransactionType.PartsReceived));
                    averageCost.UnitCost = transactionInfo.UnitCost;

                    // Source totals become per-unit values and are scaled: shipping 20 on a source
                    // Qty of 10 is 2 per unit, so an adjustment of 3 gets 6. A source Qty of 0
                    // throws, and the catch wraps it.
                    averageCost.Shipping = (transactionInfo.Shipping / transactionInfo.Qty) * qty;
                    averageCost.TaxCost = (transactionInfo.TaxCost / transactionInfo.Qty) * qty;
                    averageCost.TransactionDate = utcTransactionDate;
                    // Both the reference and the receipt link point at the source transaction, so
                    // later walks along the receipt link reach it.
                    averageCost.ReferenceTransactionID = transactionInfo.TransactionID;
                    averageCost.ReceiptTransactionID = transactionInfo.TransactionID;

                    transactionOtherList = TransactionOtherChargeList.GetTransactionOtherChargeList(transactionInfo.TransactionID);
                    if (transactionOtherList != null && transactionOtherList.Count > 0)
                    {
                        foreach (TransactionOtherCharge transactionOC in transactionOtherList)
                        {
                            TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                            newTransactionOtherCharge.OtherChargeTypeID = transactionOC.OtherChargeTypeID;
                            newTransactionOtherCharge.UnitCost = transactionOC.UnitCost;

                            // Unit cost stays per unit; tax is prorated by the source
                            // transaction's Qty, as shipping is above.
                            newTransactionOtherCharge.TaxCost = (qty) * (transactionOC.TaxCost / transactionInfo.Qty);
                            transactionOtherChargeList.Add(newTransactionOtherCharge);
                        }
                    }

                    averageCost.TransactionOtherChargeList = transactionOtherChargeList;
                    averageCost.Save();
                }
                else
                {
                    Transaction transaction = Transaction.NewTransaction();
                    transaction.InventoryTransactionTypeID = (int)InventoryTransactionType.AdjustmentIn;
                    transaction.PartID = partID;
                    transaction.ReferenceID = transactionReferenceID;

                    // Under FIFO/LIFO the layer returned by this lookup prices the adjustment.
                    transactionInfo = TransactionInfo.GetLastInTransactionInfo(partID, false);
                    transaction.UnitCost = transactionInfo.UnitCost;
                    transaction.Shipping = (transactionInfo.Shipping / transactionInfo.Qty) * qty;
                    transaction.TaxCost = (transactionInfo.TaxCost / transactionInfo.Qty) * qty;
                    transaction.Qty = qty;
                    transaction.QtyLeft = qty;
                    transaction.InOutStatus = (int)InventoryTransactionStatus.In;
                    transaction.TransactionDate = utcTransactionDate;
                    transaction.ReferenceTransactionID = transactionInfo.TransactionID;

                    // A source that is itself a receipt-type row (an AssetIn with no receipt link)
                    // or a CostAdjustment becomes the receipt; otherwise the source's own receipt
                    // link is inherited. For example, an adjustment priced from a layer that
                    // points at receipt 50 also points at 50, not at that layer.
                    if ((transactionInfo.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetIn && transactionInfo.ReceiptTransactionID == null) || transactionInfo.InventoryTransactionTypeID == (int)InventoryTransactionType.CostAdjustment)
                    {
                        transaction.ReceiptTransactionID = transactionInfo.TransactionID;
                    }
                    else
                    {
                        transaction.ReceiptTransactionID = transactionInfo.ReceiptTransactionID;
                    }

                    transaction.Save();
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Removes qty from stock by walking the In layers in the order the lookup returns and
        /// drawing each one's QtyLeft until qty is met. Each draw becomes an Out row priced from
        /// that layer. Shipping and tax are prorated by the layer's original Qty, the reference is
        /// the layer, and the receipt link is the layer's receipt or else the layer itself. If the
        /// layers run out first, the loop ends with qty still above zero and nothing records the
        /// shortfall.
        /// </summary>
        public static void CreateInventoryOutTransaction(InventoryTransactionType partTransactionStatus, int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate)
        {
            CostingMethodType costingMethod;
            decimal shipping = 0.00M;
            decimal taxCost = 0.00M;

            try
            {
                costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                // The costing method passed here decides which layers come back and in what order;
                // this method takes them in list order.
                TransactionList inTransactionList = TransactionList.GetInTransactionList(partID, costingMethod);
                TransactionList newTransactionList = TransactionList.NewTransactionList();

                decimal adjQty;

                foreach (Transaction transaction in inTransactionList)
                {
                    decimal remainingQty;

                    // Worked case: layers with QtyLeft 5 and 8 and a qty of 7 draw 5 from the
                    // first, leaving 2 to find, then 2 from the second, which keeps 6.
                    if (transaction.QtyLeft >= qty)
                    {
                        remainingQty = qty;
                        qty = 0;
                    }
                    else
                    {
                        remainingQty = transaction.QtyLeft;
                        qty = qty - transaction.QtyLeft;
                    }

                    // adjQty is the layer's QtyLeft after this draw.
                    adjQty = transaction.QtyLeft - remainingQty;

                    // Prorated by the layer's original Qty, not QtyLeft, so a layer received as 10
                    // with shipping 30 charges 3 per unit drawn, however much was taken before.
                    shipping = remainingQty * (transaction.Shipping / transaction.Qty);
                    taxCost = remainingQty * (transaction.TaxCost / transaction.Qty);

                    transaction.QtyLeft = adjQty;

                    // For a Return the layer's Qty also shrinks to what is left, as if the
                    // returned units had never been received; later prorations on this layer
                    // divide by the smaller Qty.
                    if (partTransactionStatus == InventoryTransactionType.Return)
                    {
                        transaction.Qty = transaction.QtyLeft;
                    }

                    newTransactionList.AddTransaction(partTransactionStatus, partID, transactionReferenceID, remainingQty, transaction.UnitCost, shipping, taxCost, InventoryTransactionStatus.Out, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    // qty reaches exactly 0 only when a layer covered the rest, so the loop stops
                    // at the first layer that completes the request.
                    if (qty == 0)
                    {
                        break;
                    }
                }

                // The changed layers are saved before the new Out rows.
                inTransactionList.Save();
                newTransactionList.Save();
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Same draw as the Out method above, but the layers are walked from the last list entry
        /// back to the first, and nothing is saved when the lookup returns null or no layers. With
        /// layers of QtyLeft 5 and 8 and a qty of 7, the 8 layer is drawn first and left at 1.
        /// </summary>
        public static void CreateInventoryOutTransactionForReturnInventory(InventoryTransactionType partTransactionStatus, int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate)
        {
            CostingMethodType costingMethod;
            decimal shipping = 0.00M;
            decimal taxCost = 0.00M;

            try
            {
                costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                TransactionList inTransactionList = TransactionList.GetInTransactionList(partID, costingMethod);
                TransactionList newTransactionList = TransactionList.NewTransactionList();
                int i;

                if (inTransactionList != null && inTransactionList.Count > 0)
                {
                    decimal adjQty;
                    adjQty = 0;

                    for (i = inTransactionList.Count - 1; i >= 0; i--)
                    {
                        decimal remainingQty;

                        if (inTransactionList[i].QtyLeft >= qty)
                        {
                            remainingQty = qty;
                            qty = 0;
                        }
                        else
                        {
                            remainingQty = inTransactionList[i].QtyLeft;
                            qty = qty - inTransactionList[i].QtyLeft;
                        }

                        adjQty = inTransactionList[i].QtyLeft - remainingQty;

                        shipping = remainingQty * (inTransactionList[i].Shipping / inTransactionList[i].Qty);
                        taxCost = remainingQty * (inTransactionList[i].TaxCost / inTransactionList[i].Qty);
                        inTransactionList[i].QtyLeft = adjQty;

                        if (partTransactionStatus == InventoryTransactionType.Return)
                        {
                            inTransactionList[i].Qty = inTransactionList[i].QtyLeft;
                        }

                        newTransactionList.AddTransaction(partTransactionStatus, partID, transactionReferenceID, remainingQty, inTransactionList[i].UnitCost, shipping, taxCost, InventoryTransactionStatus.Out, inTransactionList[i].TransactionID, inTransactionList[i].ReceiptTransactionID == null ? inTransactionList[i].TransactionID : inTransactionList[i].ReceiptTransactionID, utcTransactionDate);

                        if (qty == 0)
                        {
                            break;
                        }
                    }

                    inTransactionList.Save();
                    newTransactionList.Save();
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Draws qty from the In layers in list order like the Out method, but writes the new rows
        /// with status Fill. Shipping and tax shares are worked out in the call itself from the
        /// layer's Qty as it stands after the Return branch, so for a Return they use the reduced
        /// Qty.
        /// </summary>
        public static void CreateInventoryFillTransaction(InventoryTransactionType partTransactionStatus, int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate)
        {
            try
            {
                CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                TransactionList inTransactionList = TransactionList.GetInTransactionList(partID, costingMethod);

                TransactionList newTransactionList = TransactionList.NewTransactionList();

                foreach (Transaction transaction in inTransactionList)
                {
                    decimal remainingQty;

                    if (transaction.QtyLeft >= qty)
                    {
                        remainingQty = qty;
                        qty = 0;
                    }
                    else
                    {
                        remainingQty = transaction.QtyLeft;
                        qty = qty - transaction.QtyLeft;
                    }

                    transaction.QtyLeft -= remainingQty;

                    if (partTransactionStatus == InventoryTransactionType.Return)
                    {
                        transaction.Qty = transaction.QtyLeft;
                    }

                    newTransactionList.AddTransaction(partTransactionStatus, partID, transactionReferenceID, remainingQty, transaction.UnitCost, transaction.Shipping / transaction.Qty * remainingQty, transaction.TaxCost / transaction.Qty * remainingQty, InventoryTransactionStatus.Fill, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    if (qty == 0)
                    {
                        break;
                    }
                }

                inTransactionList.Save();
                newTransactionList.Save();
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Reverses a received line item. A Return row with status Delete is written for the
        /// receipt's full Qty and costs, dated with the receipt date. Under FIFO/LIFO the receipt
        /// layer is then emptied and marked Delete; under moving average the negated Qty is pushed
        /// through the average chain with the receipt as the deleted transaction. When a fuel
        /// snapshot is passed, fuel costs are then recomputed and any billed difference is posted
        /// with the receipt-deleted wording.
        /// </summary>
        public static void DeleteReceiveLineItemTransaction(int partID, int referenceID, decimal oldReceiveLineItemTotal, decimal? oldReceiveQty, CostingMethodType costingMethod, Dictionary<int, decimal> fuelTransactionIDs = null, int? adjustmentTransactionID = null)
        {
            try
            {
                // The receipt row is the AssetIn transaction of this part for the receive line
                // reference.
                Transaction receiptTransaction = Transaction.Get(partID, InventoryTransactionType.AssetIn, referenceID);
                TransactionList transactionList = TransactionList.NewTransactionList();

                // The costing method comes from the caller here, not from the setting.
                if (costingMethod != CostingMethodType.MovingAverage)
                {
                    transactionList.AddTransaction(InventoryTransactionType.Return, partID, referenceID, receiptTransaction.Qty,
                        receiptTransaction.UnitCost, receiptTransaction.Shipping, receiptTransaction.TaxCost,
                        InventoryTransactionStatus.Delete, receiptTransaction.TransactionID,
                        receiptTransaction.ReceiptTransactionID == null
                            ? receiptTransaction.TransactionID
                            : receiptTransaction.ReceiptTransactionID, receiptTransaction.TransactionDate);

                    // The reversing row is saved before the receipt itself is changed.
                    transactionList.Save();

                    receiptTransaction.QtyLeft = 0;
                    receiptTransaction.InOutStatus = (int)InventoryTransactionStatus.Delete;
                    receiptTransaction.Save();

                    // fuelTransactionIDs maps each fuel transaction id to its unit cost before the
                    // deletion, as FetchFuelTransactions builds it; without it fuel unit costs and
                    // fuel adjustments are not recomputed here.
                    if (fuelTransactionIDs != null)
                    {
                        UpdateFuelUnitCost(partID, referenceID, fuelTransactionIDs, true);
                    }

                }
                else
                {
                    transactionList.AddTransaction(InventoryTransactionType.Return, partID, referenceID, receiptTransaction.Qty,
                        receiptTransaction.UnitCost, receiptTransaction.Shipping, receiptTransaction.TaxCost,
                        InventoryTransactionStatus.Delete, receiptTransaction.TransactionID,
                        receiptTransaction.ReceiptTransactionID == null
                            ? receiptTransaction.TransactionID
                            : receiptTransaction.ReceiptTransactionID, receiptTransaction.TransactionDate);

                    transactionList.Save();
                    // The receipt Qty is negated, so a receipt of 10 sends -10 down the chain.
                    // Passing the receipt id as the deleted transaction switches downstream
                    // reasons to the receipt-deleted wording and skips statement updates for
                    // issues that hold lower transaction ids.
                    UpdateReciveLineItemTransactionQtyForAvgCostMethod(receiptTransaction.TransactionID, receiptTransaction.UnitCost, receiptTransaction.Shipping, receiptTransaction.TaxCost, decimal.MinusOne * receiptTransaction.Qty, referenceID, oldReceiveLineItemTotal, oldReceiveQty, adjustmentTransactionID, receiptTransaction.TransactionID);

                    if (fuelTransactionIDs != null)
                    {
                        UpdateFuelUnitCost(partID, referenceID, fuelTransactionIDs, true);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Prices a prospective draw of qty without changing any row. Layers come from the fill's
        /// PartsReserved Fill rows when partFillID is set, or else from the In layers; they are
        /// walked backward for a return to inventory and forward otherwise. UnitCost is the
        /// quantity-weighted average and ShippingCost and TaxCost are totals. Other-charge figures
        /// count each distinct receipt once.
        /// </summary>
        public static PartCost GetPartCost(int partID, decimal qty, int partFillID = 0, bool isFromReturnToInventory = false)
        {
            CostingMethodType costingMethod;
            PartCost partCost = null;

            decimal unitCost = 0.00M;
            decimal shippingCost = 0.00M;
            decimal taxCost = 0.00M;
            // originalQty keeps the requested amount, because qty is counted down as layers are
            // drawn.
            decimal originalQty = qty;
            int transactionID = 0;
            decimal actualQty = 0;
            decimal otherChargeCostWithoutTax = 0.00M;
            // updatedQty is never changed, so it equals the requested qty and is the divisor for
            // the untaxed other-charge average.
            decimal updatedQty = qty;

            decimal otherChargeTaxCost = 0.00M;
            decimal otherChargeTaxCostExisting = 0.00M;

            // Receipt ids whose other charges were already counted; two layers tied to one receipt
            // add its charges only once.
            List<int> registeredTransactionIds = new List<int>();
            TransactionList inTransactionList = null;

            try
            {
                costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                if (partFillID > 0)
                {
                    // For a fill, the reserved rows of that fill are the layers, fetched with the
                    // FIFOLIFO argument whatever the setting.
                    inTransactionList = TransactionList.GetTransactionList(partID, InventoryTransactionType.PartsReserved, partFillID, InventoryTransactionStatus.Fill, CostingMethodType.FIFOLIFO);
                }
                else
                {
                    inTransactionList = TransactionList.GetInTransactionList(partID, costingMethod);
                }

                partCost = new PartCost();

                // When no fill is given, the backward walk takes the layers in the same order as
                // CreateInventoryOutTransactionForReturnInventory, so the price matches what that
                // method would draw.
                if (isFromReturnToInventory == true)
                {
                    if (inTransactionList != null && inTransactionList.Count > 0)
                    {
                        for (int i = inTransactionList.Count - 1; i >= 0; i--)
                        {
                            decimal remainingQty;

                            if (inTransactionList[i].QtyLeft >= qty)
                            {
                                remainingQty = qty;
                                qty = 0;
                                actualQty = remainingQty;
                            }
                            else
                            {
                                remainingQty = inTransactionList[i].QtyLeft;
                                qty = qty - inTransactionList[i].QtyLeft;
                                actualQty = remainingQty;
                            }

                            // Unit cost is kept as a running total and divided by the requested
                            // qty at the end; shipping and tax are prorated by the layer's
                            // original Qty.
                            unitCost = unitCost + (remainingQty * inTransactionList[i].UnitCost);
                            shippingCost = shippingCost + (remainingQty * inTransactionList[i].Shipping / inTransactionList[i].Qty);
                            taxCost = taxCost + (remainingQty * inTransactionList[i].TaxCost / inTransactionList[i].Qty);

                            // The layer's receipt link, or the layer itself when it has none,
                            // decides whose other charges apply.
                            transactionID = inTransactionList[i].ReceiptTransactionID ?? inTransactionList[i].TransactionID;

                            if (registeredTransactionIds.Contains(transactionID) == false)
                            {
                                foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transactionID))
                                {
                                    // OtherChargeCost gains a per-unit figure, unit cost plus tax
                                    // over the layer Qty, summed across receipts rather than
                                    // weighted by quantity: a charge of 2 with tax 6 on a layer of
                                    // 3 adds 4.
                                    partCost.OtherChargeCost += transactionOtherChargeInfo.UnitCost + (transactionOtherChargeInfo.TaxCost / inTransactionList[i].Qty);
                                    // The untaxed charge is weighted by the units drawn here and
                                    // later divided by the requested qty, giving a per-unit
                                    // average.
                                    otherChargeCostWithoutTax += (transactionOtherChargeInfo.UnitCost * actualQty);
                                    // Running per-unit other-charge tax across receipts.
                                    partCost.OtherChargeTaxCost += transactionOtherChargeInfo.TaxCost / inTransactionList[i].Qty;
                                }

                                if (costingMethod.Equals(CostingMethodType.FIFOLIFO))
                                {
                                    // Under FIFO/LIFO the per-unit tax this receipt just added is
                                    // the running total less the previous snapshot, weighted by
                                    // the units drawn. Example: a first receipt adds 0.5 per unit
                                    // with 4 units drawn, giving 2; a second adds 0.25 with 2
                                    // drawn, giving 0.5, so the tax comes to 2.5.
                                    otherChargeTaxCostExisting = partCost.OtherChargeTaxCost - otherChargeTaxCostExisting;
                                    otherChargeTaxCost += (otherChargeTaxCostExisting * actualQty);
                                    otherChargeTaxCostExisting = partCost.OtherChargeTaxCost;
                                }

                                registeredTransactionIds.Add(transactionID);
                            }

                            if (qty == 0)
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The forward walk builds the same cost totals but never adds to
                    // OtherChargeTaxCost or otherChargeTaxCost, so the final other-charge tax is 0
                    // under FIFO/LIFO and otherwise rests only on what PartCost starts with.
                    foreach (Transaction transaction in inTransactionList)
                    {
                        decimal remainingQty;

                        if (transaction.QtyLeft >= qty)
                        {
                            remainingQty = qty;
                            qty = 0;
                            actualQty = remainingQty;
                        }
                        else
                        {
                            remainingQty = transaction.QtyLeft;
                            qty = qty - transaction.QtyLeft;
                            actualQty = remainingQty;
                        }

                        // Worked case: layers (QtyLeft 4, UnitCost 10, Qty 4, Shipping 8) then
                        // (QtyLeft 10, UnitCost 13, Shipping 0) and qty 6 give 4 × 10 + 2 × 13 =
                        // 66, so UnitCost is 66 / 6 = 11 and ShippingCost is 8.
                        unitCost = unitCost + (remainingQty * transaction.UnitCost);
                        shippingCost = shippingCost + (remainingQty * transaction.Shipping / transaction.Qty);
                        taxCost = taxCost + (remainingQty * transaction.TaxCost / transaction.Qty);

                        transactionID = transaction.ReceiptTransactionID ?? transaction.TransactionID;

                        if (registeredTransactionIds.Contains(transactionID) == false)
                        {
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transactionID))
                            {
                                partCost.OtherChargeCost += transactionOtherChargeInfo.UnitCost + (transactionOtherChargeInfo.TaxCost / transaction.Qty);
                                otherChargeCostWithoutTax += (transactionOtherChargeInfo.UnitCost * actualQty);
                            }
                            registeredTransactionIds.Add(transactionID);
                        }

                        if (qty == 0)
                        {
                            break;
                        }
                    }
                }
                // A requested qty of 0 or less skips all division and returns the PartCost with
                // only what the walk added to it.
                if (originalQty > 0)
                {
                    partCost.OtherChargeCostWithoutTax = (otherChargeCostWithoutTax / updatedQty);

                    // Weighted average over every layer drawn.
                    partCost.UnitCost = unitCost / originalQty;
                    partCost.ShippingCost = shippingCost;
                    partCost.TaxCost = taxCost;

                    if (!costingMethod.Equals(CostingMethodType.FIFOLIFO))
                    {
                        // Outside FIFO/LIFO the running per-unit tax is scaled up by the requested
                        // qty.
                        partCost.OtherChargeTaxCost = partCost.OtherChargeTaxCost * originalQty;
                    }
                    else
                    {
                        // Under FIFO/LIFO the unit-weighted total built during the walk is used
                        // instead.
                        partCost.OtherChargeTaxCost = otherChargeTaxCost;
                    }
                }
                return partCost;
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Totals the cost of a part transfer from its transaction rows: the transfer status picks
        /// the row type, unit cost is the quantity-weighted average, and shipping and tax are
        /// summed. Other charges of each row's receipt, or of the row itself without a receipt
        /// link, are added with their tax prorated by the transferred quantity. Any status other
        /// than the four tested leaves the list null, so the first Sum throws and the catch wraps
        /// it.
        /// </summary>
        public static PartCost GetPartTransferCost(int partID, int referenceID, int partTransferStatusID)
        {
            PartCost partCost = null;
            TransactionInfoList transactionInfoList = null;
            decimal qty = 0;
            decimal totalCostOfAllQty = 0;
            decimal shippingCost = 0;
            decimal taxCost = 0;

            try
            {
                // NonStocked and Requested transfers are costed from TransferIn rows, Stocked from
                // TransferOut rows, and Ordered from OrderReceived rows.
                if (partTransferStatusID == (int)PartTransferStatus.NonStocked || partTransferStatusID == (int)PartTransferStatus.Requested)
                {
                    transactionInfoList = TransactionInfoList.GetInfoList(partID, referenceID, (int)InventoryTransactionType.TransferIn);
                }
                else if (partTransferStatusID == (int)PartTransferStatus.Stocked)
                {
                    transactionInfoList = TransactionInfoList.GetInfoList(partID, referenceID, (int)InventoryTransactionType.TransferOut);
                }
                else if (partTransferStatusID == (int)PartTransferStatus.Ordered)
                {
                    transactionInfoList = TransactionInfoList.GetInfoList(partID, referenceID, (int)InventoryTransactionType.OrderReceived);
                }

                // Shipping and tax on each row are already totals, so they are summed as they are.
                qty = transactionInfoList.Sum(transactionInfo => transactionInfo.Qty);
                // Example: rows of 2 at 10 and 3 at 15 total 65 over 5 units, so UnitCost is 13.
                totalCostOfAllQty = transactionInfoList.Sum(transactionInfo => transactionInfo.UnitCost * transactionInfo.Qty);
                shippingCost = transactionInfoList.Sum(transactionInfo => transactionInfo.Shipping);
                taxCost = transactionInfoList.Sum(transactionInfo => transactionInfo.TaxCost);

                partCost = new PartCost();

                // With no quantity the cost fields keep PartCost's initial values.
                if (qty > 0)
                {
                    partCost.UnitCost = (totalCostOfAllQty / qty);
                    partCost.ShippingCost = shippingCost;
                    partCost.TaxCost = taxCost;
                }

                decimal otherChargesCost = 0;
                decimal otherChargesCostWithoutTax = 0;

                if (transactionInfoList != null && transactionInfoList.Count > 0)
                {
                    foreach (TransactionInfo transactionInfo in transactionInfoList)
                    {
                        TransactionOtherChargeInfoList transactionOtherChargeInfoList = null;
                        decimal qtyForIn = 0.00M;
                        // The receipt's Qty is the base for prorating tax, because the receipt
                        // stores its charge tax as a total.
                        if (transactionInfo.ReceiptTransactionID != null)
                        {
                            qtyForIn = TransactionInfo.GetInfo(transactionInfo.ReceiptTransactionID.Value).Qty;
                            transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionInfo.ReceiptTransactionID.Value);
                        }
                        else {
                            qtyForIn = transactionInfo.Qty;
                            transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionInfo.TransactionID);
                        }

                        if (transactionOtherChargeInfoList != null)
                        {
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                            {
                                // Charge tax is prorated by the transferred quantity over the
                                // receipt quantity; with no receipt link the row's own
                                // quantity is used.
                                otherChargesCost = otherChargesCost + ((transactionOtherChargeInfo.UnitCost * transactionInfo.Qty) + ((transactionOtherChargeInfo.TaxCost / qtyForIn) * transactionInfo.Qty));
                                // The untaxed figure adds each charge's per-unit cost once per
                                // row, without weighting by quantity.
                                otherChargesCostWithoutTax = otherChargesCostWithoutTax + transactionOtherChargeInfo.UnitCost;
                            }
                        }
                    }

                    partCost.OtherChargeCost = otherChargesCost;
                    partCost.OtherChargeCostWithoutTax = otherChargesCostWithoutTax;
                }
                return partCost;
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Moves quantity off the Out rows of one type and reference, walking them from the last
        /// list entry back, and records each draw as a new row of insertInventoryTransactionType.
        /// Each draw is priced from the row's receipt: unit cost as stored, shipping and tax per
        /// unit of the receipt. An In status under moving average makes each draw its own
        /// AverageCost, saved at once; every other case goes into a list saved after the Out rows.
        /// Every Out row visited needs a receipt link, since its Value is read.
        /// </summary>
        internal static void UpdateOutTransactionQty(int referenceID, int partID, decimal adjustQty, InventoryTransactionType inventoryTransactionType, InventoryTransactionType insertInventoryTransactionType, InventoryTransactionStatus inventoryTransactionStatus, DateTime utcTransactionDate)
        {
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            // The setting matters only for how In draws are recorded; the Out rows are walked the
            // same way under every setting.
            TransactionList transactionList = TransactionList.GetOutTransactionList(partID, inventoryTransactionType, referenceID);
            TransactionList newTransactionList = TransactionList.NewTransactionList();

            for (int i = transactionList.Count - 1; i >= 0; i--)
            {
                decimal remainingQty;
                // The receipt row, not the Out row, supplies the prices for the new entry.
                TransactionInfo receiptTransactionInfo = TransactionInfo.GetInfo(transactionList[i].ReceiptTransactionID.Value);

                // Example: Out rows with QtyLeft 3 then 4 are walked 4 first; with adjustQty 5 the
                // 4 row gives all 4 and the 3 row gives 1 and keeps 2.
                if (transactionList[i].QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transactionList[i].QtyLeft;
                    adjustQty = adjustQty - transactionList[i].QtyLeft;
                }

                transactionList[i].QtyLeft -= remainingQty;

                // Receipt shipping 30 on a receipt Qty of 10 is 3 per unit, so a draw of 4 carries
                // 12.
                decimal shipping = receiptTransactionInfo.Shipping / receiptTransactionInfo.Qty * remainingQty;
                decimal taxCost = receiptTransactionInfo.TaxCost / receiptTransactionInfo.Qty * remainingQty;

                if (inventoryTransactionStatus == InventoryTransactionStatus.In)
                {
                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        // AddAvgInTransaction saves at once, so these entries exist before the Out
                        // rows' new QtyLeft values are saved at the end.
                        AddAvgInTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty,
                            receiptTransactionInfo.UnitCost, shipping, taxCost,
                            transactionList[i].TransactionID, transactionList[i].ReceiptTransactionID,
                            utcTransactionDate);
                    }
                    else
                    {
                        newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID,
                            remainingQty, receiptTransactionInfo.UnitCost, shipping, taxCost, inventoryTransactionStatus,
                            transactionList[i].TransactionID,
                            transactionList[i].ReceiptTransactionID == null
                                ? transactionList[i].TransactionID
                                : transactionList[i].ReceiptTransactionID, utcTransactionDate);
                    }
                }
                else
                {
                    newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty,
                        receiptTransactionInfo.UnitCost, shipping, taxCost, inventoryTransactionStatus,
                        transactionList[i].TransactionID,
                        transactionList[i].ReceiptTransactionID == null
                            ? transactionList[i].TransactionID
                            : transactionList[i].ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            // The Out rows are saved first, then any entries gathered in the list.
            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Same walk and pricing as the overload above, but the new entries carry
        /// ReturntoVendorReferenceID as their reference, while referenceID still selects the Out
        /// rows being drawn.
        /// </summary>
        internal static void UpdateOutTransactionQty(int referenceID, int partID, decimal adjustQty, InventoryTransactionType inventoryTransactionType, InventoryTransactionType insertInventoryTransactionType, InventoryTransactionStatus inventoryTransactionStatus, DateTime utcTransactionDate, int ReturntoVendorReferenceID)
        {
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            TransactionList transactionList = TransactionList.GetOutTransactionList(partID, inventoryTransactionType, referenceID);
            TransactionList newTransactionList = TransactionList.NewTransactionList();

            for (int i = transactionList.Count - 1; i >= 0; i--)
            {
                decimal remainingQty;
                TransactionInfo receiptTransactionInfo = TransactionInfo.GetInfo(transactionList[i].ReceiptTransactionID.Value);

                if (transactionList[i].QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transactionList[i].QtyLeft;
                    adjustQty = adjustQty - transactionList[i].QtyLeft;
                }

                transactionList[i].QtyLeft -= remainingQty;

                decimal shipping = receiptTransactionInfo.Shipping / receiptTransactionInfo.Qty * remainingQty;
                decimal taxCost = receiptTransactionInfo.TaxCost / receiptTransactionInfo.Qty * remainingQty;

                if (inventoryTransactionStatus == InventoryTransactionStatus.In)
                {
                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        AddAvgInTransaction(insertInventoryTransactionType, partID, ReturntoVendorReferenceID,
                            remainingQty, receiptTransactionInfo.UnitCost, shipping, taxCost,
                            transactionList[i].TransactionID, transactionList[i].ReceiptTransactionID,
                            utcTransactionDate);
                    }
                    else
                    {
                        newTransactionList.AddTransaction(insertInventoryTransactionType, partID,
                            ReturntoVendorReferenceID, remainingQty, receiptTransactionInfo.UnitCost, shipping,
                            taxCost, inventoryTransactionStatus, transactionList[i].TransactionID,
                            transactionList[i].ReceiptTransactionID == null
                                ? transactionList[i].TransactionID
                                : transactionList[i].ReceiptTransactionID, utcTransactionDate);
                    }
                }
                else
                {
                    newTransactionList.AddTransaction(insertInventoryTransactionType, partID, ReturntoVendorReferenceID,
                        remainingQty, receiptTransactionInfo.UnitCost, shipping, taxCost, inventoryTransactionStatus,
                        transactionList[i].TransactionID,
                        transactionList[i].ReceiptTransactionID == null
                            ? transactionList[i].TransactionID
                            : transactionList[i].ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Draws adjustQty from the rows of one type, status and fill in list order and records
        /// each draw as a new row of insertInventoryTransactionType with
        /// insertInventoryTransactionStatus. Prices come from the drawn row itself, with shipping
        /// and tax prorated by its original Qty. An In status under moving average becomes an
        /// AverageCost saved at once; other entries are saved as one list after the drawn rows.
        /// </summary>
        internal static void UpdateTransactionQty(int partFillID, int referenceID, int partID, decimal adjustQty, InventoryTransactionType inventoryTransactionType, InventoryTransactionType insertInventoryTransactionType, InventoryTransactionStatus inventoryTransactionStatus, InventoryTransactionStatus insertInventoryTransactionStatus, DateTime utcTransactionDate)
        {
            decimal shipping;
            decimal taxCost;
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            // The rows are always fetched with the FIFOLIFO ordering argument, whatever the
            // costing setting.
            TransactionList transactionList = TransactionList.GetTransactionList(partID, inventoryTransactionType, partFillID, inventoryTransactionStatus, CostingMethodType.FIFOLIFO);
            TransactionList newTransactionList = TransactionList.NewTransactionList();

            foreach (Transaction transaction in transactionList)
            {
                decimal remainingQty;

                if (transaction.QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transaction.QtyLeft;
                    adjustQty = adjustQty - transaction.QtyLeft;
                }

                // The shares below use Qty, not QtyLeft, so lowering QtyLeft first does not change
                // them.
                transaction.QtyLeft -= remainingQty;

                if (insertInventoryTransactionStatus == InventoryTransactionStatus.In)
                {
                    // Example: a row of Qty 8 with shipping 16 is 2 per unit, so a draw of 3
                    // carries 6.
                    shipping = transaction.Shipping * remainingQty / transaction.Qty;
                    taxCost = transaction.TaxCost * remainingQty / transaction.Qty;

                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        // For the In path the prorated share of the row's shipping and tax is
                        // passed, as on the Out path below.
                        AddAvgInTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, transaction.TransactionID, transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                    else
                    {
                        newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, insertInventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                }
                else
                {
                    shipping = transaction.Shipping * remainingQty / transaction.Qty;
                    taxCost = transaction.TaxCost * remainingQty / transaction.Qty;

                    newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, insertInventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Public counterpart of the fill overload: rows are selected by reference instead of fill,
        /// and the same draw, pricing and saving steps follow.
        /// </summary>
        public static void UpdateTransactionQty(int referenceID, int partID, decimal adjustQty, InventoryTransactionType inventoryTransactionType, InventoryTransactionType insertInventoryTransactionType, InventoryTransactionStatus inventoryTransactionStatus, InventoryTransactionStatus insertInventoryTransactionStatus, DateTime utcTransactionDate)
        {
            decimal shipping;
            decimal taxCost;
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            // Under the FIFO/LIFO setting the rows are fetched with the LIFO argument and under
            // any other setting with FIFOLIFO, so the setting decides the order in which rows are
            // drawn.
            TransactionList transactionList = TransactionList.GetTransactionList(partID, inventoryTransactionType, referenceID, inventoryTransactionStatus, costingMethod == CostingMethodType.FIFOLIFO ? CostingMethodType.LIFO : CostingMethodType.FIFOLIFO);
            TransactionList newTransactionList = TransactionList.NewTransactionList();

            foreach (Transaction transaction in transactionList)
            {
                decimal remainingQty;

                if (transaction.QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transaction.QtyLeft;
                    adjustQty = adjustQty - transaction.QtyLeft;
                }

                transaction.QtyLeft -= remainingQty;

                shipping = transaction.Shipping * remainingQty / transaction.Qty;
                taxCost = transaction.TaxCost * remainingQty / transaction.Qty;

                if (insertInventoryTransactionStatus == InventoryTransactionStatus.In)
                {
                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        AddAvgInTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, transaction.TransactionID, transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                    else
                    {
                        newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, insertInventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                }
                else
                {
                    // The Out path records the prorated values worked out above, as the In path
                    // does.
                    newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, insertInventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Draws adjustQty from the return-bin PartsIssueWrittenOff rows for referenceID in list
        /// order and records each draw as a new entry. In entries take their reference from the row
        /// the drawn row points to through ReferenceTransactionID. Out entries keep referenceID and
        /// pass the drawn row's receipt link as it is, with no fallback to its own id. Under moving
        /// average, In entries become AverageCost records saved at once.
        /// </summary>
        internal static void UpdateReturnBinTransactionQty(int referenceID, int partID, decimal adjustQty, InventoryTransactionType insertInventoryTransactionType, InventoryTransactionStatus inventoryTransactionStatus, DateTime utcTransactionDate)
        {
            decimal shipping;
            decimal taxCost;

            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            TransactionList transactionList = TransactionList.GetReturnBinTransactionList(partID, InventoryTransactionType.PartsIssueWrittenOff, referenceID);
            TransactionList newTransactionList = TransactionList.NewTransactionList();
            foreach (Transaction transaction in transactionList)
            {
                decimal remainingQty;

                if (transaction.QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transaction.QtyLeft;
                    adjustQty = adjustQty - transaction.QtyLeft;
                }

                transaction.QtyLeft -= remainingQty;
                // The referenced row is read on every draw for the In reference below; a null
                // ReferenceTransactionID converts to 0 before the lookup.
                TransactionInfo disbursementInfo = TransactionInfo.GetInfo(Convert.ToInt32(transaction.ReferenceTransactionID));

                shipping = transaction.Shipping * remainingQty / transaction.Qty;
                taxCost = transaction.TaxCost * remainingQty / transaction.Qty;

                if (inventoryTransactionStatus == InventoryTransactionStatus.In)
                {
                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        AddAvgInTransaction(insertInventoryTransactionType, partID, disbursementInfo.ReferenceID, remainingQty, transaction.UnitCost, shipping, taxCost, transaction.TransactionID, transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                    else
                    {
                        newTransactionList.AddTransaction(insertInventoryTransactionType, partID, disbursementInfo.ReferenceID, remainingQty, transaction.UnitCost, shipping, taxCost, inventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    }
                }
                else
                {
                    // Out entries use the receipt link exactly as stored, which may be null.
                    newTransactionList.AddTransaction(insertInventoryTransactionType, partID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, inventoryTransactionStatus, transaction.TransactionID, transaction.ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Adds adjustQty back onto every return-bin PartsIssueWrittenOff row for the reference,
        /// deletes the shipped record, and subtracts adjustQty from IssuedReturn and ReceivedReturn
        /// in part history. Rows are saved before the delete. Each history record is fetched for
        /// the year and month of one row's date, so two rows dated in the same month change that
        /// record twice. A null count counts as 0: with adjustQty 2, 7 becomes 5 and null becomes
        /// -2.
        /// </summary>
        public static void UpdateReturnBinTransactionQty(int referenceID, int partID, decimal adjustQty, decimal qtyLeft, InventoryTransactionType insertInventoryTransactionType)
        {
            TransactionList transactionList = TransactionList.GetReturnBinTransactionList(partID, InventoryTransactionType.PartsIssueWrittenOff, referenceID, false);
            foreach (var transaction in transactionList)
            {
                // The value is added as given, so a negative adjustQty lowers QtyLeft.
                transaction.QtyLeft = transaction.QtyLeft + adjustQty;
            }
            transactionList.Save();
            Transaction.DeleteShippedTransactionRecord(partID, referenceID);
            foreach (var transaction in transactionList)
            {
                var part = FASTER.Business.Part.PartHistory.Get(transaction.PartID, transaction.TransactionDate.Year, transaction.TransactionDate.Month);
                part.IssuedReturn = (part.IssuedReturn ?? 0) - adjustQty;
                part.ReceivedReturn = (part.ReceivedReturn ?? 0) - adjustQty;
                part.Save();
            }
            
        }

        /// <summary>
        /// Accepts a transfer by drawing adjustQty from the source storeroom part's Out rows for
        /// the reference in list order, adding one In entry of insertInventoryTransactionType for
        /// the destination part per draw. Each In entry copies the source row's unit cost and
        /// receipt link, so the layer history follows the stock to the new storeroom.
        /// </summary>
        internal static void AcceptPartTransferTransaction(int referenceID, int fromStoreroomPartID, int toStoreroomPartID, decimal adjustQty, InventoryTransactionType inventoryTransactionType, InventoryTransactionType insertInventoryTransactionType, DateTime utcTransactionDate)
        {
            decimal shipping;
            decimal taxCost;
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            TransactionList transactionList = TransactionList.GetOutTransactionList(fromStoreroomPartID, inventoryTransactionType, referenceID);
            TransactionList newTransactionList = TransactionList.NewTransactionList();

            foreach (Transaction transaction in transactionList)
            {
                decimal remainingQty;

                if (transaction.QtyLeft >= adjustQty)
                {
                    remainingQty = adjustQty;
                    adjustQty = 0;
                }
                else
                {
                    remainingQty = transaction.QtyLeft;
                    adjustQty = adjustQty - transaction.QtyLeft;
                }

                // Shares use the row's original Qty, so working them out before QtyLeft drops
                // gives the same result.
                shipping = transaction.Shipping * remainingQty / transaction.Qty;
                taxCost = transaction.TaxCost * remainingQty / transaction.Qty;

                transaction.QtyLeft -= remainingQty;

                // Moving-average entries are saved at once; FIFO/LIFO entries wait for the list
                // save that follows the source rows.
                if (costingMethod == CostingMethodType.MovingAverage)
                {
                    AddAvgInTransaction(insertInventoryTransactionType, toStoreroomPartID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, transaction.TransactionID, transaction.ReceiptTransactionID, utcTransactionDate);
                }
                else
                {
                    newTransactionList.AddTransaction(insertInventoryTransactionType, toStoreroomPartID, referenceID, remainingQty, transaction.UnitCost, shipping, taxCost, InventoryTransactionStatus.In, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                }

                if (adjustQty == 0)
                {
                    break;
                }
            }

            transactionList.Save();
            newTransactionList.Save();
        }

        /// <summary>
        /// Reprices the transaction of one type and reference and then spreads the new cost. Under
        /// FIFO/LIFO the reserve and release rows tied to it are repriced, then issues, returns,
        /// transfers and fuel rows get per-unit shipping and tax. Under moving average the totals
        /// start the average-chain recalculation instead.
        /// </summary>
        public static void UpdateTransactionCost(int partID, int referenceID, InventoryTransactionType inventoryTransactionType, decimal unitCost, decimal shipping, decimal taxCost, InventoryTransactionStatus inventoryTransactionStatus, decimal? oldReceiveLineItemTotal, decimal? oldReceiveQty)
        {
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            Transaction transaction = Transaction.Get(partID, inventoryTransactionType, referenceID);

            transaction.UnitCost = unitCost;
            transaction.Shipping = shipping;
            transaction.TaxCost = taxCost;

            // The row itself is saved first; the steps after it work from its id and Qty.
            transaction.Save();

            // Reserve and release rows are repriced here only under FIFO/LIFO; under moving
            // average the chain method updates reserve rows at each level itself.
            if (costingMethod == CostingMethodType.FIFOLIFO)
            {
                UpdateReserveTransactionsCost(partID, transaction.TransactionID, unitCost, shipping, taxCost, transaction.Qty);
                UpdateReleaseTransactionsCost(partID, transaction.TransactionID, unitCost, shipping, taxCost, transaction.Qty);
                // Shipping and tax are totals on the row and are passed per unit: 20 over a Qty of
                // 10 becomes 2. A Qty of 0 makes these divisions throw.
                UpdateReceiveLineItemsTransactionsCost(transaction.TransactionID, unitCost, shipping / transaction.Qty, taxCost / transaction.Qty, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                UpdateFuelDispensedTransactionCost(transaction.TransactionID, partID, unitCost, shipping / transaction.Qty, taxCost / transaction.Qty, referenceID);
            }
            else
            {
                // Moving average passes the totals; the chain method scales them for later levels.
                UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID, unitCost, shipping, taxCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
            }

        }

        /// <summary>
        /// Reprices the PartsReserved rows tied to a receipt: each takes unitCost and its share of
        /// the receipt's shipping and tax, which are totals for qty units. Shipping 20 for a qty of
        /// 10 gives a reserved row of 3 units a shipping of 6. Nothing is fetched or saved when no
        /// reserve exists.
        /// </summary>
        public static void UpdateReserveTransactionsCost(int partID, int receiptTransactionID, decimal unitCost, decimal shipping, decimal taxCost, decimal qty)
        {
            if (Transaction.IsExist(partID, receiptTransactionID, InventoryTransactionType.PartsReserved))
            {
                TransactionList reserveTransactionList = TransactionList.GetReceiptTransactionList(partID, InventoryTransactionType.PartsReserved, receiptTransactionID);

                foreach (Transaction transaction in reserveTransactionList)
                {
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = (shipping / qty) * transaction.Qty;
                    transaction.TaxCost = (taxCost / qty) * transaction.Qty;
                }
                reserveTransactionList.Save();
            }
        }

        /// <summary>
        /// Same repricing for PartsReleased rows, with no existence check, so the list is fetched
        /// and saved even when it holds nothing.
        /// </summary>
        public static void UpdateReleaseTransactionsCost(int partID, int receiptTransactionID, decimal unitCost, decimal shipping, decimal taxCost, decimal qty)
        {
            TransactionList releaseTransactionList = TransactionList.GetReceiptTransactionList(partID, InventoryTransactionType.PartsReleased, receiptTransactionID);

            foreach (Transaction transaction in releaseTransactionList)
            {
                transaction.UnitCost = unitCost;
                transaction.Shipping = (shipping / qty) * transaction.Qty;
                transaction.TaxCost = (taxCost / qty) * transaction.Qty;
            }
            releaseTransactionList.Save();
        }

        /// <summary>
        /// After an average's other charges are rebuilt, copies them onto every In row of parts
        /// issues, direct charges and fuel drawn from that average's row. On each row, matching
        /// charge types take the new unit cost and a tax share of row Qty over receipt Qty; types
        /// no longer listed are removed and new types added. The row's own average chain is then
        /// recalculated. Issue-level charges and any billing adjustments follow, and fuel rows are
        /// handled last.
        /// </summary>
        private static void UpdateReceiveLineItemsTransactionsOtherCharges(int recieveLineItemTransactionID, TransactionOtherChargeList avgTransactionOtherChargeList, int referenceID, bool isAdjustmentRequired, decimal oldReceiveLineItemTotal, decimal otherChargesCostDifference = 0.00M)
        {
            // For parts fill and return from return to inventory.
            TransactionInfoList transactionInfoList = TransactionInfoList.GetPartIssueInfoList(recieveLineItemTransactionID, (int)InventoryTransactionType.PartsIssue);
            // The info list only tests that at least one PartsIssue exists; the issues themselves
            // are loaded by the next call.
            if (transactionInfoList != null && transactionInfoList.Count > 0)
            {
                PartsIssueList partsIssueList = PartsIssueList.GetPartsIssueList((int)InventoryTransactionType.PartsIssue, recieveLineItemTransactionID);

                foreach (PartsIssue partsIssue in partsIssueList)
                {
                    foreach (Transaction transaction in partsIssue.TransactionList)
                    {
                        // Only In rows, stock coming back into inventory, hold charges of their
                        // own here; Out rows reach the issue through UpdatePartIssueOtherCharge
                        // below.
                        if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                        {
                            TransactionInfo transactionInfo = TransactionInfo.GetInfo(transaction.ReceiptTransactionID.Value);
                            TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(transaction.TransactionID);
                            // Types are captured before any change, so types updated in place are
                            // not added a second time below.
                            List<int> otherChargeTypes = transactionOtherChargeList.Select(transactionOtherCharge => transactionOtherCharge.OtherChargeTypeID).ToList();

                            // An average with no charges left strips every charge from the row.
                            if (avgTransactionOtherChargeList.Count == 0)
                            {
                                transactionOtherChargeList.Clear();
                            }
                            else
                            {
                                foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList.ToList())
                                {
                                    bool isUpdated = false;
                                    foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                                    {
                                        if (transactionOtherCharge.OtherChargeTypeID == avgTransactionOtherCharge.OtherChargeTypeID)
                                        {
                                            transactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                            // Example: average tax 9 against a receipt Qty of 6,
                                            // on a row of 2 units, gives 3.
                                            transactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost / transactionInfo.Qty * transaction.Qty;
                                            isUpdated = true;
                                            break;
                                        }
                                    }
                                    if (!isUpdated)
                                    {
                                        transactionOtherChargeList.Remove(transactionOtherCharge);
                                        // The loop walks a copy of the list, so every
                                        // unmatched entry can be removed here.
                                    }
                                }
                            }
                            foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                            {
                                if (!otherChargeTypes.Contains(avgTransactionOtherCharge.OtherChargeTypeID))
                                {
                                    TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                                    newTransactionOtherCharge.TransactionID = transaction.TransactionID;
                                    newTransactionOtherCharge.OtherChargeTypeID = avgTransactionOtherCharge.OtherChargeTypeID;
                                    newTransactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                    // A newly added type takes the average's tax unscaled, unlike
                                    // the matched types above.
                                    newTransactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost;
                                    transactionOtherChargeList.Add(newTransactionOtherCharge);
                                }
                            }
                            transactionOtherChargeList.Save();

                            // The In row may itself start another average chain, which is
                            // recalculated so its charges follow this change.
                            RecalculateTransactionOtherChargesForAvgCostMethod(transaction.TransactionID, referenceID, oldReceiveLineItemTotal);
                        }
                    }
                }

                // Issue-level charges are rebuilt from the Out rows, and billed differences are
                // posted with otherChargesCostDifference when isAdjustmentRequired is set.
                UpdatePartIssueOtherCharge(partsIssueList, referenceID, isAdjustmentRequired, otherChargesCostDifference);
            }

            transactionInfoList = TransactionInfoList.GetPartIssueInfoList(recieveLineItemTransactionID, (int)InventoryTransactionType.DirectCharge);

            // For direct charge.
            if (transactionInfoList != null && transactionInfoList.Count > 0)
            {
                // Same steps as for parts issues, applied to direct-charge issues.
                DirectChargePartsIssueList directChargePartsIssueList = DirectChargePartsIssueList.GetDirectChargePartsIssueList((int)InventoryTransactionType.DirectCharge, recieveLineItemTransactionID);

                foreach (DirectChargePartsIssue directChargePartsIssue in directChargePartsIssueList)
                {
                    foreach (Transaction transaction in directChargePartsIssue.TransactionList)
                    {
                        if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                        {
                            TransactionInfo transactionInfo = TransactionInfo.GetInfo(transaction.ReceiptTransactionID.Value);
                            TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(transaction.TransactionID);
                            List<int> otherChargeTypes = transactionOtherChargeList.Select(transactionOtherCharge => transactionOtherCharge.OtherChargeTypeID).ToList();

                            if (avgTransactionOtherChargeList.Count == 0)
                            {
                                transactionOtherChargeList.Clear();
                            }
                            else
                            {
                                foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList.ToList())
                                {
                                    bool isUpdated = false;
                                    foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                                    {
                                        if (transactionOtherCharge.OtherChargeTypeID == avgTransactionOtherCharge.OtherChargeTypeID)
                                        {
                                            transactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                            transactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost / transactionInfo.Qty * transaction.Qty;
                                            isUpdated = true;
                                            break;
                                        }
                                    }
                                    if (!isUpdated)
                                    {
                                        transactionOtherChargeList.Remove(transactionOtherCharge);
                                    }
                                }
                            }
                            foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                            {
                                if (!otherChargeTypes.Contains(avgTransactionOtherCharge.OtherChargeTypeID))
                                {
                                    TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                                    newTransactionOtherCharge.TransactionID = transaction.TransactionID;
                                    newTransactionOtherCharge.OtherChargeTypeID = avgTransactionOtherCharge.OtherChargeTypeID;
                                    newTransactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                    newTransactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost;
                                    transactionOtherChargeList.Add(newTransactionOtherCharge);
                                }
                            }
                            transactionOtherChargeList.Save();

                            RecalculateTransactionOtherChargesForAvgCostMethod(transaction.TransactionID, referenceID, oldReceiveLineItemTotal);
                        }
                    }
                }

                UpdateDirectChargePartIssueOtherCharge(directChargePartsIssueList, referenceID, isAdjustmentRequired, otherChargesCostDifference);
            }

            // Fuel rows drawn from the transaction are updated last under the same rules.
            UpdateFuelTransactionOtherChargeForAssetIn(recieveLineItemTransactionID, avgTransactionOtherChargeList, referenceID, oldReceiveLineItemTotal);
        }

        /// <summary>
        /// Applies the charge update of the method above to the fuel dispensed rows of a
        /// transaction. Only In rows with a receipt link are touched. Matched types are rescaled by
        /// row Qty over receipt Qty, types no longer listed are removed, and new ones are added
        /// with the average's tax as is. Each row's own average chain is then recalculated.
        /// </summary>
        private static void UpdateFuelTransactionOtherChargeForAssetIn(int recieveLineItemTransactionID, TransactionOtherChargeList avgTransactionOtherChargeList, int referenceID, decimal oldReceiveLineItemTotal)
        {
            TransactionList transactionList = TransactionList.GetFuelDispensedTransactionList(recieveLineItemTransactionID);
            if (transactionList != null && transactionList.Count > 0)
            {
                foreach (Transaction transaction in transactionList)
                {
                    if (transaction.InOutStatus == (int)InventoryTransactionStatus.In && transaction.ReceiptTransactionID != null)
                    {
                        TransactionInfo transactionInfo = TransactionInfo.GetInfo(transaction.ReceiptTransactionID.Value);
                        TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(transaction.TransactionID);
                        List<int> otherChargeTypes = transactionOtherChargeList.Select(transactionOtherCharge => transactionOtherCharge.OtherChargeTypeID).ToList();

                        // No average charges left means every charge on the row is cleared.
                        if (avgTransactionOtherChargeList.Count == 0)
                        {
                            transactionOtherChargeList.Clear();
                        }
                        else
                        {
                            foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList.ToList())
                            {
                                bool isUpdated = false;
                                foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                                {
                                    if (transactionOtherCharge.OtherChargeTypeID == avgTransactionOtherCharge.OtherChargeTypeID)
                                    {
                                        transactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                        transactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost / transactionInfo.Qty * transaction.Qty;
                                        isUpdated = true;
                                        break;
                                    }
                                }
                                if (!isUpdated)
                                {
                                    transactionOtherChargeList.Remove(transactionOtherCharge);
                                }
                            }
                        }
                        foreach (TransactionOtherCharge avgTransactionOtherCharge in avgTransactionOtherChargeList)
                        {
                            if (!otherChargeTypes.Contains(avgTransactionOtherCharge.OtherChargeTypeID))
                            {
                                TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                                newTransactionOtherCharge.TransactionID = transaction.TransactionID;
                                newTransactionOtherCharge.OtherChargeTypeID = avgTransactionOtherCharge.OtherChargeTypeID;
                                newTransactionOtherCharge.UnitCost = avgTransactionOtherCharge.UnitCost;
                                newTransactionOtherCharge.TaxCost = avgTransactionOtherCharge.TaxCost;
                                transactionOtherChargeList.Add(newTransactionOtherCharge);
                            }
                        }
                        transactionOtherChargeList.Save();

                        RecalculateTransactionOtherChargesForAvgCostMethod(transaction.TransactionID, referenceID, oldReceiveLineItemTotal);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the quantity path of the average chain to reprice what was drawn from a
        /// layer. Every transaction of each parts issue and direct charge takes unitCost and
        /// per-unit shipping and tax times its Qty, and In rows restart the chain recalculation for
        /// themselves. Issues on a statement get a billing adjustment when the account setting
        /// allows it, and issue cost fields are refreshed unless fully returned. Return inventory,
        /// transfer and written-off return transactions are then repriced the same way.
        /// </summary>
        private static void UpdateReceiveLineItemsTransactionsCost(int recieveLineItemTransactionID, decimal unitCost, decimal shipping, decimal taxCost, decimal oldOtherCharges, int referenceID, decimal? oldReceiveLineItemTotal, decimal? oldReceiveQty, int? deletedTransactionID)
        {
            // For parts fill and return from return to inventory.
            decimal oldCost = 0.00M;
            decimal newCost = 0.00M;
            decimal newPartIssueCost = 0.00M;
            TransactionInfoList transactionInfoList = TransactionInfoList.GetPartIssueInfoList(recieveLineItemTransactionID, (int)InventoryTransactionType.PartsIssue);

            if (transactionInfoList != null && transactionInfoList.Count > 0)
            {
                PartsIssueList partsIssueList = PartsIssueList.GetPartsIssueList((int)InventoryTransactionType.PartsIssue, recieveLineItemTransactionID);
                foreach (PartsIssue partsIssue in partsIssueList)
                {
                    bool updateStatement = true;
                    // While a receipt is being deleted, an issue holding any transaction with a
                    // lower id than the deleted one gets no statement adjustment and keeps its
                    // cost fields; its transactions are still repriced.
                    if (deletedTransactionID != null)
                    {
                        if (partsIssue.TransactionList.Any(transaction => transaction.TransactionID < deletedTransactionID))
                        {
                            updateStatement = false;
                        }

                    }
                    oldCost = 0;
                    newCost = 0;
                    newPartIssueCost = 0;
                    // Each transaction is overwritten whatever its status; shipping and tax arrive
                    // per unit and are multiplied by the row's Qty.
                    foreach (Transaction transaction in partsIssue.TransactionList)
                    {
                        transaction.UnitCost = unitCost;
                        transaction.Shipping = transaction.Qty * shipping;
                        transaction.TaxCost = transaction.Qty * taxCost;
                        if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                        {
                            UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID,transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                        }
                        if (partsIssue.StatementID != null && transaction.InOutStatus == (int)InventoryTransactionStatus.Out)
                        {
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transaction.ReceiptTransactionID.Value))
                            {
                                // For billed issues the new other-charge cost is summed over every
                                // Out row: units issued times the receipt charge's unit cost, plus
                                // its tax per charge Qty times units issued. An issue fed by two
                                // Out rows adds both receipts' charges against the full
                                // NetIssuedQty.
                                newPartIssueCost += (partsIssue.NetIssuedQty * transactionOtherChargeInfo.UnitCost) + ((transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty) * partsIssue.NetIssuedQty);
                            }
                        }
                    }
                    if (updateStatement)
                    {
                        if (partsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                        {
                            string adjustmentReason = string.Empty;
                            decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(recieveLineItemTransactionID);
                            // Example with markup 0.1: old total 10 on 2 units gives oldCost 20;
                            // new unit 11, shipping 0.5 and tax 0.5 give 24, so 4; the charge
                            // change, new 4 less old per-unit 1.5 times 2, adds 1; 5 times 1.1 is
                            // 5.5. A null old total converts to 0.
                            oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) * partsIssue.NetIssuedQty;
                            newCost = ((unitCost + shipping + taxCost) * partsIssue.NetIssuedQty - oldCost + (newPartIssueCost - oldOtherCharges * partsIssue.NetIssuedQty)) * (1 + partsIssue.Markup);
                            // adjustmentBillingAmount appears only in the reason text; the posted
                            // amount is newCost.
                            decimal adjustmentBillingAmount = (partIssueCost * partsIssue.NetIssuedQty * (1 + partsIssue.Markup)) - newCost;

                            if (deletedTransactionID != null)
                            {
                                adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptDeleted, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);
                            }
                            else
                            {
                                adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);
                            }
                            // The reason also carries the receive line's accounting reason, joined
                            // with a bar.
                            BusinessHelper.AddAdjustment(partsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                        }
                        // An issue whose whole quantity went back to vendor or inventory keeps its
                        // stored costs.
                        if (partsIssue.Qty != partsIssue.TotalReturnToVendorQty + partsIssue.TotalReturnToInventoryQty)
                        {
                            partsIssue.UnitCost = unitCost;
                            partsIssue.ShippingCost = partsIssue.NetIssuedQty * shipping;
                            partsIssue.TaxCost = partsIssue.NetIssuedQty * taxCost;
                        }
                    }

                }
                // The whole list is saved once, after every issue has been changed.
                partsIssueList.Save();
            }

            // For direct charge.
            transactionInfoList = TransactionInfoList.GetPartIssueInfoList(recieveLineItemTransactionID, (int)InventoryTransactionType.DirectCharge);

            if (transactionInfoList != null && transactionInfoList.Count > 0)
            {
                DirectChargePartsIssueList directChargePartsIssueList = DirectChargePartsIssueList.GetDirectChargePartsIssueList((int)InventoryTransactionType.DirectCharge, recieveLineItemTransactionID);
                foreach (DirectChargePartsIssue directChargePartsIssue in directChargePartsIssueList)
                {
                    bool updateStatement = true;
                    if (deletedTransactionID != null)
                    {
                        if (directChargePartsIssue.TransactionList.Any(transaction => transaction.TransactionID < deletedTransactionID))
                        {
                            updateStatement = false;

                        }
                    }
                    oldCost = 0;
                    newCost = 0;
                    newPartIssueCost = 0;
                    foreach (Transaction transaction in directChargePartsIssue.TransactionList)
                    {
                        transaction.UnitCost = unitCost;
                        transaction.Shipping = transaction.Qty * shipping;
                        transaction.TaxCost = transaction.Qty * taxCost;
                        if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                        {
                            UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID, transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                        }
                        if (directChargePartsIssue.StatementID != null && transaction.InOutStatus == (int)InventoryTransactionStatus.Out)
                        {
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transaction.ReceiptTransactionID.Value))
                            {
                                newPartIssueCost += (directChargePartsIssue.NetIssuedQty * transactionOtherChargeInfo.UnitCost) + ((transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty) * directChargePartsIssue.NetIssuedQty);
                            }
                        }
                    }
                    if (updateStatement)
                    {
                        if (directChargePartsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                        {
                            string adjustmentReason = string.Empty;
                            decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(recieveLineItemTransactionID);
                            oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) * directChargePartsIssue.NetIssuedQty;
                            newCost = ((unitCost + shipping + taxCost) * directChargePartsIssue.NetIssuedQty - oldCost + (newPartIssueCost - oldOtherCharges * directChargePartsIssue.NetIssuedQty)) * (1 + directChargePartsIssue.Markup);
                            decimal adjustmentBillingAmount = (partIssueCost * directChargePartsIssue.NetIssuedQty * (1 + directChargePartsIssue.Markup)) - newCost;

                            if (deletedTransactionID != null)
                            {
                                adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptDeleted, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                            }
                            else
                            {
                                adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                            }
                            BusinessHelper.AddAdjustment(directChargePartsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                        }

                        if (directChargePartsIssue.Qty != directChargePartsIssue.TotalReturnToInventoryQty + directChargePartsIssue.TotalReturnToVendorQty)
                        {
                            directChargePartsIssue.UnitCost = unitCost;
                            directChargePartsIssue.ShippingCost = directChargePartsIssue.NetIssuedQty * shipping;
                            directChargePartsIssue.TaxCost = directChargePartsIssue.NetIssuedQty * taxCost;
                        }
                    }
                }
                directChargePartsIssueList.Save();
            }

            //Update return inventory - transactionType : 7
            ReturnInventoryList returnInventoryList = ReturnInventoryList.GetReturnInventoryList((int)InventoryTransactionType.ReturnInventory, recieveLineItemTransactionID);
            // Return inventory transactions are repriced with no statement handling.
            foreach (ReturnInventory returnInventory in returnInventoryList)
            {
                foreach (Transaction transaction in returnInventory.TransactionList)
                {
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = transaction.Qty * shipping;
                    transaction.TaxCost = transaction.Qty * taxCost;
                    if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                    {
                        UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID,transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                    }
                }
            }
            returnInventoryList.Save();

            // Update part transfer - transactionType : (TransferOut, TransferIn, NonStock, TransferFilled, TransferAccepted, OrderReceived)
            TransactionList partTransferTransactionList = TransactionList.GetPartTransferTransactionList(recieveLineItemTransactionID);
            foreach (Transaction transaction in partTransferTransactionList)
            {
                transaction.UnitCost = unitCost;
                transaction.Shipping = transaction.Qty * shipping;
                transaction.TaxCost = transaction.Qty * taxCost;
                if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                {
                    UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID,transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                }
            }
            partTransferTransactionList.Save();

            // Update return part issue - (ReturnedAccepted, ReturnedWrittenOff)
            ReturnPartIssueList returnPartIssueList = ReturnPartIssueList.GetReturnPartIssueList((int)InventoryTransactionType.PartsIssueWrittenOff, recieveLineItemTransactionID);
            foreach (ReturnPartIssue returnPartIssue in returnPartIssueList)
            {
                foreach (Transaction transaction in returnPartIssue.TransactionList)
                {
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = transaction.Qty * shipping;
                    transaction.TaxCost = transaction.Qty * taxCost;
                }
                // Shipping and tax on the return are per unit times the quantity still out:
                // shipping 0.5 with ReturnQty 6 and 2 already back in inventory gives 2.
                returnPartIssue.UnitPrice = unitCost;
                returnPartIssue.ShippingCost = shipping * (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
                returnPartIssue.TaxCost = taxCost * (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
            }
            returnPartIssueList.Save();
        }

        /// <summary>
        /// Reprices everything drawn from a receipt whose cost was edited. FIFO/LIFO applies the
        /// change as a difference against the layer's stored costs, only for the part drawn from
        /// it; moving average overwrites issue costs with the new values. Billed issues get a
        /// billing adjustment when the account setting allows it. Every child transaction is
        /// overwritten, and In rows restart the average chain with their receipt's Qty as the old
        /// quantity. Return inventory, returned part issues and transfers follow.
        /// </summary>
        private static void UpdateReceiveLineItemsTransactionsCost(int recieveLineItemTransactionID, decimal unitCost, decimal shipping, decimal taxCost, int referenceID, decimal? oldReceiveLineItemTotal, decimal? oldReceiveQty)
        {
            decimal oldCost = 0.00M;
            decimal newCost = 0.00M;
            Transaction fifoCostTransaction = null;
            // The setting is read once here and steers every section below.
            CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

            // For parts fill and return from return to inventory.
            PartsIssueList partsIssueList = PartsIssueList.GetPartsIssueList((int)InventoryTransactionType.PartsIssue, recieveLineItemTransactionID);

            foreach (PartsIssue partsIssue in partsIssueList)
            {
                oldCost = 0.00M;
                newCost = 0.00M;

                if (partsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
                        // Under FIFO/LIFO each issue transaction drawn from this receipt is
                        // adjusted by its own QtyLeft; oldReceiveQty must have a value on this
                        // path, since its Value is read.
                        TransactionInfoList transactionList = TransactionInfoList.GetInfoList(partsIssue.PartsID, partsIssue.PartsIssueID, (int)InventoryTransactionType.PartsIssue);
                        decimal previousPartIssueCost = BussinessInfoHelper.GetTotalOldPartIssueCost(transactionList, oldReceiveQty.Value);
                        foreach (var transactionInfo in transactionList)
                        {
                            if (recieveLineItemTransactionID == transactionInfo.ReceiptTransactionID)
                            {

                                // Example with markup 0.2: old total 10 on QtyLeft 3 gives oldCost
                                // 30; a new per-unit cost of 11 gives 33, so the adjustment is 3
                                // times 1.2, or 3.6.
                                oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) *  transactionInfo.QtyLeft;
                                newCost = ((unitCost + shipping + taxCost) * transactionInfo.QtyLeft - oldCost) * (1 + partsIssue.Markup);
                                decimal adjustmentBillingAmount = (previousPartIssueCost * (1 + partsIssue.Markup)) - newCost;
                                string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);
                                BusinessHelper.AddAdjustment(partsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                            }
                        }
                    }
                    else
                    {
                        // Under moving average the whole net issued quantity is repriced at the
                        // new average.
                        decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(recieveLineItemTransactionID);
                        oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) * partsIssue.NetIssuedQty;
                        newCost = ((unitCost + shipping + taxCost) * partsIssue.NetIssuedQty - oldCost) * (1 + partsIssue.Markup);
                        decimal adjustmentBillingAmount = (partIssueCost * partsIssue.NetIssuedQty * (1 + partsIssue.Markup)) - newCost;
                        string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);                
                        BusinessHelper.AddAdjustment(partsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                    }
                }
                if (partsIssue.Qty != partsIssue.TotalReturnToVendorQty + partsIssue.TotalReturnToInventoryQty)
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
#pragma warning disable IDE0031 // Use null propagation
                        // The first transaction of the issue is fetched again to get its stored
                        // costs, which the new ones are compared against.
                        fifoCostTransaction = Transaction.Get(Convert.ToInt32(partsIssue.TransactionList.Select(a => a.TransactionID).First()));
#pragma warning restore IDE0031 // Use null propagation
#pragma warning disable S2589 // Boolean expressions should not be gratuitous
                        if (fifoCostTransaction != null)
#pragma warning restore S2589 // Boolean expressions should not be gratuitous
                        {
                            decimal unitCostDifference = 0.00M;
                            decimal updatedQty = 0.00M;
                            // The unit change is spread over the issue's quantity: old 10, new 12,
                            // QtyLeft 3 and 6 units issued add 3 × 2 / 6 = 1 to the issue's unit
                            // cost.
                            decimal unitCostToAdjust = unitCost - fifoCostTransaction.UnitCost;
                            if (partsIssue.NetIssuedQty != 0)
                            {
                                updatedQty = fifoCostTransaction.QtyLeft;
                                unitCostDifference = updatedQty * unitCostToAdjust / partsIssue.NetIssuedQty;
                            }
                            // Shipping and tax change by the new per-unit value less the stored
                            // one, times QtyLeft: 0.5 against 4 over a Qty of 4 gives -0.5 × 3 =
                            // -1.5.
                            decimal shippingCostDifference = (shipping - fifoCostTransaction.Shipping / fifoCostTransaction.Qty) * fifoCostTransaction.QtyLeft;
                            decimal taxCostDifferece = (taxCost - fifoCostTransaction.TaxCost / fifoCostTransaction.Qty) * fifoCostTransaction.QtyLeft;
                            // An issue with nothing net issued gets a unit cost of 0 instead of
                            // the difference.
                            partsIssue.UnitCost = partsIssue.NetIssuedQty == 0 ? 0.00M : partsIssue.UnitCost + unitCostDifference;
                            partsIssue.ShippingCost = partsIssue.ShippingCost + shippingCostDifference;
                            partsIssue.TaxCost = partsIssue.TaxCost + taxCostDifferece;
                        }
                    }
                    else
                    {
                        partsIssue.UnitCost = partsIssue.NetIssuedQty == 0 ? 0.00M : unitCost;
                        partsIssue.ShippingCost = partsIssue.NetIssuedQty * shipping;
                        partsIssue.TaxCost = partsIssue.NetIssuedQty * taxCost;
                    }
                }
                foreach (Transaction childTransaction in partsIssue.TransactionList)
                {
                    // The child's receipt row supplies the Qty passed to the chain as the old
                    // receipt quantity.
                    fifoCostTransaction = Transaction.Get(Convert.ToInt32(childTransaction.ReceiptTransactionID));
                    childTransaction.UnitCost = unitCost;
                    childTransaction.Shipping = childTransaction.Qty * shipping;
                    childTransaction.TaxCost = childTransaction.Qty * taxCost;
                    if (childTransaction.InOutStatus == (int)InventoryTransactionStatus.In)
                    {
                        // Per-unit shipping and tax are multiplied by the child's Qty before being
                        // passed on.
                        UpdateReciveLineItemTransactionForAvgCostMethod(childTransaction.TransactionID, childTransaction.UnitCost, (shipping * childTransaction.Qty), (taxCost * childTransaction.Qty), referenceID, oldReceiveLineItemTotal, fifoCostTransaction.Qty);
                    }
                }
            }
            partsIssueList.Save();

            // For direct charge.
            DirectChargePartsIssueList directChargePartsIssueList = DirectChargePartsIssueList.GetDirectChargePartsIssueList((int)InventoryTransactionType.DirectCharge, recieveLineItemTransactionID);

            foreach (DirectChargePartsIssue directChargePartsIssue in directChargePartsIssueList)
            {
                oldCost = 0.00M;
                newCost = 0.00M;

                if (directChargePartsIssue.StatementID != null && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
                        TransactionInfoList transactionList = TransactionInfoList.GetInfoList(directChargePartsIssue.PartID, directChargePartsIssue.PartsIssueID, (int)InventoryTransactionType.DirectCharge);
                        decimal previousPartIssueCost = BussinessInfoHelper.GetTotalOldPartIssueCost(transactionList, oldReceiveQty.Value);
                        foreach (var transactionInfo in transactionList)
                        {
                            if (recieveLineItemTransactionID == transactionInfo.ReceiptTransactionID)
                            {
                                oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) * transactionInfo.QtyLeft;
                                //newCost = (PartIssueCost - LineItemCost) * DirectChargeMarkup
                                newCost = ((unitCost + shipping + taxCost) * transactionInfo.QtyLeft - oldCost) * (1 + directChargePartsIssue.Markup);
                                decimal adjustmentBillingAmount = (previousPartIssueCost * (1 + directChargePartsIssue.Markup)) - newCost;
                                string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                                BusinessHelper.AddAdjustment(directChargePartsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                            }
                        }
                    }
                    else
                    {
                        decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(recieveLineItemTransactionID);
                        oldCost = Convert.ToDecimal(oldReceiveLineItemTotal) * directChargePartsIssue.NetIssuedQty;
                        newCost = ((unitCost + shipping + taxCost) * directChargePartsIssue.NetIssuedQty - oldCost) * (1 + directChargePartsIssue.Markup);
                        decimal adjustmentBillingAmount = (partIssueCost * directChargePartsIssue.NetIssuedQty * (1 + directChargePartsIssue.Markup)) - newCost;
                        string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                        BusinessHelper.AddAdjustment(directChargePartsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), newCost, null, false);
                    }
                }

                if (directChargePartsIssue.Qty != directChargePartsIssue.TotalReturnToInventoryQty + directChargePartsIssue.TotalReturnToVendorQty)
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
#pragma warning disable IDE0031 // Use null propagation
                        fifoCostTransaction = Transaction.Get(Convert.ToInt32(directChargePartsIssue.TransactionList.Select(a => a.TransactionID).First()));
#pragma warning restore IDE0031 // Use null propagation

#pragma warning disable S2589 // Boolean expressions should not be gratuitous
                        if (fifoCostTransaction != null)
#pragma warning restore S2589 // Boolean expressions should not be gratuitous
                        {
                            decimal unitCostDifference = 0.00M;
                            decimal shippingCostDifference = 0.00M;
                            decimal updatedQty = 0;
                            decimal taxCostDifferece = 0.00M;

                            decimal unitCostToAdjust = unitCost - fifoCostTransaction.UnitCost;
                            if (directChargePartsIssue.NetIssuedQty != 0)
                            {
                                updatedQty = fifoCostTransaction.QtyLeft;
                                unitCostDifference = updatedQty * unitCostToAdjust / directChargePartsIssue.NetIssuedQty;
                            }
                            shippingCostDifference = (shipping - fifoCostTransaction.Shipping / fifoCostTransaction.Qty) * fifoCostTransaction.QtyLeft;
                            taxCostDifferece = (taxCost - fifoCostTransaction.TaxCost / fifoCostTransaction.Qty) * fifoCostTransaction.QtyLeft;
                            directChargePartsIssue.UnitCost = directChargePartsIssue.NetIssuedQty == 0 ? 0.00M : directChargePartsIssue.UnitCost + unitCostDifference;
                            directChargePartsIssue.ShippingCost = directChargePartsIssue.ShippingCost + shippingCostDifference;
                            directChargePartsIssue.TaxCost = directChargePartsIssue.TaxCost + taxCostDifferece;
                        }
                    }
                    else
                    {
                        directChargePartsIssue.UnitCost = directChargePartsIssue.NetIssuedQty == 0 ? 0.00M : unitCost;
                        directChargePartsIssue.ShippingCost = directChargePartsIssue.NetIssuedQty * shipping;
                        directChargePartsIssue.TaxCost = directChargePartsIssue.NetIssuedQty * taxCost;
                    }
                }

                foreach (Transaction childTransaction in directChargePartsIssue.TransactionList)
                {
                    fifoCostTransaction = Transaction.Get(Convert.ToInt32(childTransaction.ReceiptTransactionID));
                    childTransaction.UnitCost = unitCost;
                    childTransaction.Shipping = childTransaction.Qty * shipping;
                    childTransaction.TaxCost = childTransaction.Qty * taxCost;
                    if (childTransaction.InOutStatus == (int)InventoryTransactionStatus.In)
                    {
                        UpdateReciveLineItemTransactionForAvgCostMethod(childTransaction.TransactionID, childTransaction.UnitCost, (shipping * childTransaction.Qty), (taxCost * childTransaction.Qty), referenceID, oldReceiveLineItemTotal, fifoCostTransaction.Qty);
                    }
                }
            }
            directChargePartsIssueList.Save();

            //Update return inventory - transactionType : 7
            decimal oldShippingCost = 0.00M;
            decimal oldTaxCost = 0.00M;
            decimal newShippingCost = 0.00M;
            decimal newTaxCost = 0.00M;
            decimal oldUnitCost = 0.00M;
            decimal newUnitCost = 0.00M;
            List<int> qtyCounsumedTransaction = new List<int>();
            ReturnInventoryList returnInventoryList = ReturnInventoryList.GetReturnInventoryList((int)InventoryTransactionType.ReturnInventory, recieveLineItemTransactionID);
            foreach (ReturnInventory returnInventory in returnInventoryList)
            {
                foreach (Transaction transaction in returnInventory.TransactionList)
                {
                    // Under FIFO/LIFO the old totals are taken before the overwrite and the new
                    // totals after it, per return record.
                    if (costingMethodType.Equals(CostingMethodType.FIFOLIFO))
                    {
                        oldShippingCost += transaction.Shipping;
                        oldTaxCost += transaction.TaxCost;
                        // Unit cost is weighted by QtyLeft, while shipping and tax use the row
                        // totals.
                        oldUnitCost += (transaction.UnitCost * transaction.QtyLeft);
                    }
                    fifoCostTransaction = Transaction.Get(Convert.ToInt32(transaction.ReceiptTransactionID));
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = transaction.Qty * shipping;
                    transaction.TaxCost = transaction.Qty * taxCost;
                    if (costingMethodType.Equals(CostingMethodType.FIFOLIFO))
                    {
                        newShippingCost += transaction.Shipping;
                        newTaxCost += transaction.TaxCost;
                        newUnitCost += unitCost * transaction.QtyLeft;
                    }
                    if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                    {
                        UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID, transaction.UnitCost, (shipping * transaction.Qty), (taxCost * transaction.Qty), referenceID, oldReceiveLineItemTotal, fifoCostTransaction.Qty);
                    }
                }
                if (!(costingMethodType.Equals(CostingMethodType.FIFOLIFO)))
                {
                    // Outside FIFO/LIFO the return is repriced outright for the quantity still
                    // out.
                    returnInventory.Shipping = shipping * (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty);
                    returnInventory.TaxCost = taxCost * (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty);
                    returnInventory.UnitPrice = unitCost;
                }
                else
                {
                    returnInventory.TaxCost += GetDifferenceInCost(oldTaxCost, newTaxCost);
                    returnInventory.Shipping += GetDifferenceInCost(oldShippingCost, newShippingCost);
                    // Example: old 10 × 2 and new 12 × 2 differ by 4; over a ReturnQuantity of 4
                    // the unit price rises by 1.
                    returnInventory.UnitPrice += GetDifferenceInCost(oldUnitCost, newUnitCost) / returnInventory.ReturnQuantity;
                    // The accumulators are reset per return record.
                    newShippingCost = 0.00M;
                    newTaxCost = 0.00M;
                    oldShippingCost = 0.00M;
                    oldTaxCost = 0.00M;
                    oldUnitCost = 0.00M;
                    newUnitCost = 0.00M;
                }
            }
            returnInventoryList.Save();

            // Update return part issue - (ReturnedAccepted, ReturnedWrittenOff)
            decimal newShippingCostOfReturnPartIssue = 0.00M;
            decimal newTaxCostOfReturnPartIssue = 0.00M;
            decimal newPartsIssueCost = 0.00M;
            // Accepted returns are looked up first; written-off ones are used only when there are
            // none.
            ReturnPartIssueList returnPartIssueList = ReturnPartIssueList.GetReturnPartIssueList((int)InventoryTransactionType.PartsIssueAccepted, recieveLineItemTransactionID);
            if (returnPartIssueList.Count == 0)
            {
                returnPartIssueList = ReturnPartIssueList.GetReturnPartIssueList((int)InventoryTransactionType.PartsIssueWrittenOff, recieveLineItemTransactionID);
            }
            foreach (ReturnPartIssue returnPartIssue in returnPartIssueList)
            {
                foreach (Transaction transaction in returnPartIssue.TransactionList)
                {
                    // Ids of this receipt's accepted or written-off rows are kept so the pricing
                    // below knows which rows took the new cost.
                    if (transaction.InventoryTransactionTypeID == (int)InventoryTransactionType.PartsIssueAccepted
                        || transaction.InventoryTransactionTypeID == (int)InventoryTransactionType.PartsIssueWrittenOff)
                    {
                        qtyCounsumedTransaction.Add(transaction.TransactionID);
                    }
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = transaction.Qty * shipping;
                    transaction.TaxCost = transaction.Qty * taxCost;
                }
                if (!(costingMethodType.Equals(CostingMethodType.FIFOLIFO)))
                {
                    returnPartIssue.UnitPrice = unitCost;
                    returnPartIssue.ShippingCost = shipping * (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
                    returnPartIssue.TaxCost = taxCost * (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
                }
                else
                {
                    // Under FIFO/LIFO the return is costed row by row: rows of this receipt at the
                    // new cost, rows from other receipts at their stored costs, each weighted by
                    // QtyLeft.
                    TransactionInfoList transactionList = TransactionInfoList.GetInfoList(returnPartIssue.PartID, returnPartIssue.ReturnPartIssueID, (int)InventoryTransactionType.PartsIssueAccepted);
                    if (transactionList.Count == 0)
                    {
                        transactionList = TransactionInfoList.GetInfoList(returnPartIssue.PartID, returnPartIssue.ReturnPartIssueID, (int)InventoryTransactionType.PartsIssueWrittenOff);
                    }
                    foreach (TransactionInfo transactionInfo in transactionList)
                    {
                        if (qtyCounsumedTransaction.Contains(transactionInfo.TransactionID))
                        {
                            newPartsIssueCost += transactionInfo.QtyLeft * unitCost;
                            newShippingCostOfReturnPartIssue += transactionInfo.QtyLeft * shipping;
                            newTaxCostOfReturnPartIssue += transactionInfo.QtyLeft * taxCost;
                        }
                        else
                        {
                            newPartsIssueCost += transactionInfo.QtyLeft * transactionInfo.UnitCost;
                            newShippingCostOfReturnPartIssue += transactionInfo.Shipping / transactionInfo.Qty * transactionInfo.QtyLeft;
                            newTaxCostOfReturnPartIssue += transactionInfo.TaxCost / transactionInfo.Qty * transactionInfo.QtyLeft;
                        }
                    }
                    // The total is spread over the quantity still out; with none out the new unit
                    // cost is used as is. Example: 2 units at 12 and 1 at 9 with 3 out give 11.
                    if (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty > 0)
                    {
                        returnPartIssue.UnitPrice = newPartsIssueCost /
                                                    (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
                    }
                    else
                    {
                        returnPartIssue.UnitPrice = unitCost;
                    }
                    returnPartIssue.TaxCost = newTaxCostOfReturnPartIssue;
                    returnPartIssue.ShippingCost = newShippingCostOfReturnPartIssue;
                    // The totals are cleared for the next returned issue.
                    newShippingCostOfReturnPartIssue = 0.00M;
                    newTaxCostOfReturnPartIssue = 0.00M;
                    newPartsIssueCost = 0.00M;
                    qtyCounsumedTransaction.Clear();
                }
            }
            returnPartIssueList.Save();

            //Update part transfer - transactionType : (TransferOut, TransferIn, NonStock, TransferFilled, TransferAccepted, OrderReceived)
            TransactionList partTransferTransactionList = TransactionList.GetPartTransferTransactionList(recieveLineItemTransactionID);
            foreach (Transaction transaction in partTransferTransactionList)
            {
                // Transfer rows are repriced, and In rows restart the chain with their receipt's
                // Qty.
                fifoCostTransaction = Transaction.Get(Convert.ToInt32(transaction.ReceiptTransactionID));
                transaction.UnitCost = unitCost;
                transaction.Shipping = transaction.Qty * shipping;
                transaction.TaxCost = transaction.Qty * taxCost;
                if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                {
                    UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID, transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, oldReceiveLineItemTotal, fifoCostTransaction.Qty);
                }
            }
            partTransferTransactionList.Save();
        }

        /// <summary>
        /// Signed change from old to new: 20 to 24 gives 4, and 24 to 20 gives -4.
        /// </summary>
        private static decimal GetDifferenceInCost(decimal oldCost, decimal newCost)
        {
            decimal adjustedValue;
            adjustedValue = newCost - oldCost;
            return adjustedValue;
        }

        /// <summary>
        /// Pushes a receipt's new cost down the average chain. At each level the member for the
        /// current row takes the new cost, each member with a receipt link is repriced from the
        /// member before it when that is its receipt or else from its receipt row, and the average
        /// is recomputed from its members. Reserve rows, the average's own row, its other charges,
        /// issues and fuel are then updated, and the walk moves to the averages fed by that row. A
        /// level with a CostAdjustment member ends the walk.
        /// </summary>
        private static void UpdateReciveLineItemTransactionForAvgCostMethod(int receiptTransactionID, decimal unitCost, decimal shipping, decimal taxCost, int referenceID, decimal? oldReceiveLineItemTotal, decimal? oldReceiveQty)
        {
            AverageTransactionList averageTransactionList = AverageTransactionList.Get(receiptTransactionID);
            TransactionInfo transactionInfo = TransactionInfo.GetInfo(receiptTransactionID);
            // transactionID is the row whose member gets the new cost at the current level; it
            // moves to each average's own row.
            int transactionID = receiptTransactionID;
            // updatedQty is 0 at the first level, so the member takes the totals as given; later
            // it holds the previous average's Qty for scaling.
            decimal updatedQty = 0.00M;
            int previousTransactionID = 0;

            while (averageTransactionList.Count > 0)
            {
                decimal totalQty = 0.00M;
                decimal totalUnitCost = 0.00M;
                decimal totalShipping = 0.00M;
                decimal totalTaxCost = 0.00M;

                foreach (AverageTransaction averageTransaction in averageTransactionList)
                {
                    if (averageTransaction.TransactionID == transactionID)
                    {
                        averageTransaction.UnitCost = unitCost;
                        // Example: the previous average had Qty 10 and shipping 20; a member
                        // taking 4 of it gets 20 × 4 / 10 = 8.
                        if (updatedQty == 0.00M || averageTransaction.Qty == updatedQty)
                        {
                            averageTransaction.Shipping = shipping;
                            averageTransaction.TaxCost = taxCost;
                        }
                        else
                        {
                            averageTransaction.Shipping = shipping * averageTransaction.Qty / updatedQty;
                            averageTransaction.TaxCost = taxCost * averageTransaction.Qty / updatedQty;
                        }
                    }
                    if (averageTransaction.ReceiptTransactionID != null)
                    {
                        AverageTransaction lastAverageTransaction = null;
                        // Both paths below write the new values back to the member's own
                        // transaction row.
                        if (averageTransaction.ReceiptTransactionID == previousTransactionID)
                        {
                            lastAverageTransaction = averageTransactionList.FirstOrDefault(x => x.TransactionID == previousTransactionID);
                        }
                        // A previous member with Qty 0 gives no per-unit value, so the receipt row
                        // is used instead.
                        if (lastAverageTransaction != null && lastAverageTransaction.Qty > 0.00M)
                        {
                            averageTransaction.Shipping = (lastAverageTransaction.Shipping / lastAverageTransaction.Qty) * averageTransaction.Qty;
                            averageTransaction.TaxCost = (lastAverageTransaction.TaxCost / lastAverageTransaction.Qty) * averageTransaction.Qty;
                            averageTransaction.UnitCost = lastAverageTransaction.UnitCost;
                        }
                        else
                        {
                            TransactionInfo receiptTransaction = TransactionInfo.GetInfo(Convert.ToInt32(averageTransaction.ReceiptTransactionID));
                            averageTransaction.Shipping = (receiptTransaction.Shipping / receiptTransaction.Qty) * averageTransaction.Qty;
                            averageTransaction.TaxCost = (receiptTransaction.TaxCost / receiptTransaction.Qty) * averageTransaction.Qty;
                            averageTransaction.UnitCost = receiptTransaction.UnitCost;
                        }
                        Transaction updateTransaction = Transaction.Get(averageTransaction.TransactionID);
                        updateTransaction.Shipping = averageTransaction.Shipping;
                        updateTransaction.TaxCost = averageTransaction.TaxCost;
                        updateTransaction.UnitCost = averageTransaction.UnitCost;
                        updateTransaction.Save();
                    }
                    totalQty += averageTransaction.Qty;
                    totalUnitCost += averageTransaction.UnitCost * averageTransaction.Qty;
                    totalShipping += averageTransaction.Shipping;
                    totalTaxCost += averageTransaction.TaxCost;
                    // Tracks the previous member for the receipt check on the next one; it is
                    // declared outside the loop, so it carries across levels too.
                    previousTransactionID = averageTransaction.TransactionID;
                }
                // Members are saved before the average is recomputed from them.
                averageTransactionList.Save();

                foreach (AverageTransaction averageTransaction in averageTransactionList)
                {
                    // Clearing the list when any member is a CostAdjustment fails the check below
                    // and ends the while loop, so the walk stops at that average.
                    if (averageTransaction.InventoryTransactionTypeID.Equals((int)InventoryTransactionType.CostAdjustment))
                    {
                        averageTransactionList.Clear();
                        break;
                    }
                }

                if (totalQty > 0 && averageTransactionList != null && averageTransactionList.Count > 0)
                {
                    AverageCost averageCost = AverageCost.Get(averageTransactionList[0].AverageCostID);
                    // The old per-unit total is captured before the update: unit cost 10 with
                    // shipping 20 and tax 10 over 10 units gives 13.
                    oldReceiveLineItemTotal = averageCost.UnitCost + (averageCost.Shipping / averageCost.TotalQty) + (averageCost.TaxCost / averageCost.TotalQty);
                    averageCost.TotalQty = totalQty;
                    // Weighted average of the members: 4 at 10 and 6 at 15 give 130 / 10 = 13.
                    averageCost.UnitCost = totalUnitCost / totalQty;
                    averageCost.Shipping = totalShipping;
                    averageCost.TaxCost = totalTaxCost;
                    averageCost.Save();

                    transactionID = averageCost.TransactionID;
                    // Reserve rows take the average's new costs, prorated by its TotalQty.
                    UpdateReserveTransactionsCost(averageCost.PartID, transactionID, averageCost.UnitCost, averageCost.Shipping, averageCost.TaxCost, averageCost.TotalQty);

                    if (transactionID > 0)
                    {
                        Transaction transaction = Transaction.Get(transactionID);
                        transaction.UnitCost = averageCost.UnitCost;
                        transaction.Shipping = averageCost.Shipping;
                        transaction.TaxCost = averageCost.TaxCost;
                        transaction.Save();

                        unitCost = transaction.UnitCost;
                        // The average's totals become the inputs for the next level.
                        shipping = transaction.Shipping;
                        taxCost = transaction.TaxCost;
                        // A fully drawn row uses its Qty as the other-charge base.
                        decimal totalOtherChargeQtyLeft = transaction.QtyLeft == 0.00M ? transaction.Qty : transaction.QtyLeft;

                        OtherChargeAverageCalculation(transactionID, averageTransactionList, transaction.TransactionOtherChargeList, transaction.Qty, totalOtherChargeQtyLeft, referenceID, false, Convert.ToDecimal(oldReceiveLineItemTotal));
                        updatedQty = transaction.Qty;

                        // transactionInfo is the starting row and does not change between levels,
                        // so issue repricing runs at every level when the walk began at an AssetIn
                        // or PartsReceived row, and otherwise only at levels with a single member;
                        // a null lookup turns it off.
                        if (transactionInfo != null && (transactionInfo.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetIn || transactionInfo.InventoryTransactionTypeID == (int)InventoryTransactionType.PartsReceived || averageTransactionList.Count == 1))
                        {
                            UpdateReceiveLineItemsTransactionsCost(transaction.TransactionID, transaction.UnitCost, shipping / transaction.Qty, taxCost / transaction.Qty, referenceID, oldReceiveLineItemTotal, oldReceiveQty);
                        }
                        UpdateFuelDispensedTransactionCost(transaction.TransactionID, averageCost.PartID, transaction.UnitCost, shipping / transaction.Qty, taxCost / transaction.Qty, referenceID);

                        // The next level is the averages fed by this average's row; the walk ends
                        // when there are none.
                        averageTransactionList = AverageTransactionList.Get(transaction.TransactionID);
                    }
                }
            }
        }

        /// <summary>
        /// Pushes a signed quantity change qty down the average chain. At each level the member for
        /// the current row gains qty and takes the given costs, members following their receipt in
        /// the list are repriced from it, and the average is recomputed with its new total. The
        /// average's row takes the new Qty and costs, its QtyLeft moves by qty in the cases checked
        /// below, and issues and fuel drawn from it are repriced. DeleteReceiveLineItemTransaction
        /// passes the receipt as deletedTransactionID.
        /// </summary>
        private static void UpdateReciveLineItemTransactionQtyForAvgCostMethod(int receiptTransactionID, decimal unitCost, decimal shipping, decimal taxCost, decimal qty, int referenceID, decimal oldReceiveLineItemTotal, decimal? oldReceiveQty, int? adjustmentTransactionID, int? deletedTransactionID)
        {
            AverageTransactionList averageTransactionList = AverageTransactionList.Get(receiptTransactionID);
            int transactionID = receiptTransactionID;
            decimal updatedQty = 0.00M;

            TransactionInfo transactionInfo = null;
            if (deletedTransactionID == null)
            {
                // For an edit, the last moving-average PartsReceived row of the part is found
                // once; only that row's QtyLeft moves with the change.
                transactionInfo = TransactionInfo.GetLastMovingAverageTransactionInfo(TransactionInfo.GetInfo(receiptTransactionID).PartID, (int)(InventoryTransactionType.PartsReceived));
            }

            while (averageTransactionList.Count > 0)
            {
                decimal totalRemainingQty = 0.00M;
                decimal averageQty = 0.00M;
                decimal totalShipping = 0.00M;
                decimal totalTaxCost = 0.00M;
                int previousTransactionID = 0;

                foreach (AverageTransaction averageTransaction in averageTransactionList)
                {
                    if (averageTransaction.TransactionID == transactionID)
                    {
                        averageTransaction.UnitCost = unitCost;
                        // The change is added at every level, so a receipt cut by 2 cuts each
                        // following average by 2 as well.
                        averageTransaction.Qty = averageTransaction.Qty + qty;
                        if (updatedQty == 0.00M || averageTransaction.Qty == updatedQty)
                        {
                            averageTransaction.Shipping = shipping;
                            averageTransaction.TaxCost = taxCost;
                        }
                        else
                        {
                            averageTransaction.Shipping = shipping * averageTransaction.Qty / updatedQty;
                            averageTransaction.TaxCost = taxCost * averageTransaction.Qty / updatedQty;
                        }
                    }
                    // The inner check repeats the outer one; only members whose receipt is the
                    // member just before them are repriced here.
                    if (averageTransaction.ReceiptTransactionID != null && averageTransaction.ReceiptTransactionID == previousTransactionID)
                    {
                        if (averageTransaction.ReceiptTransactionID == previousTransactionID)
                        {
                            AverageTransaction lastAverageTransaction = averageTransactionList.FirstOrDefault(x => x.TransactionID == previousTransactionID);
                            if (lastAverageTransaction != null && lastAverageTransaction.Qty > 0.00M)
                            {
                                averageTransaction.Shipping = (lastAverageTransaction.Shipping / lastAverageTransaction.Qty) * averageTransaction.Qty;
                                averageTransaction.TaxCost = (lastAverageTransaction.TaxCost / lastAverageTransaction.Qty) * averageTransaction.Qty;
                                averageTransaction.UnitCost = lastAverageTransaction.UnitCost;
                            }
                            else
                            {
                                TransactionInfo receiptTransaction = TransactionInfo.GetInfo(Convert.ToInt32(averageTransaction.ReceiptTransactionID));
                                averageTransaction.Shipping = (receiptTransaction.Shipping / receiptTransaction.Qty) * averageTransaction.Qty;
                                averageTransaction.TaxCost = (receiptTransaction.TaxCost / receiptTransaction.Qty) * averageTransaction.Qty;
                                averageTransaction.UnitCost = receiptTransaction.UnitCost;
                            }
                            Transaction updateTransaction = Transaction.Get(averageTransaction.TransactionID);
                            updateTransaction.Shipping = averageTransaction.Shipping;
                            updateTransaction.TaxCost = averageTransaction.TaxCost;
                            updateTransaction.UnitCost = averageTransaction.UnitCost;
                            updateTransaction.Save();
                        }
                    }

                    totalRemainingQty = totalRemainingQty + averageTransaction.Qty;
                    // Members with no quantity add nothing to the cost totals.
                    if (averageTransaction.Qty != 0)
                    {
                        averageQty += averageTransaction.UnitCost * averageTransaction.Qty;
                        totalShipping += averageTransaction.Shipping;
                        totalTaxCost += averageTransaction.TaxCost;
                    }
                    // A cost adjustment other than adjustmentTransactionID also takes the change,
                    // keeps its per-unit shipping and tax, and restarts the totals from itself, so
                    // members before it drop out. Example: Qty 5 with shipping 10 and a change of
                    // -2 becomes Qty 3 with shipping 6.
                    if (averageTransaction.InventoryTransactionTypeID == (int)(InventoryTransactionType.CostAdjustment))
                    {
                        if (averageTransaction.TransactionID != adjustmentTransactionID)
                        {
                            var previousQty = averageTransaction.Qty;
                            averageTransaction.Qty = averageTransaction.Qty + qty;
                            averageTransaction.Shipping = averageTransaction.Qty * averageTransaction.Shipping / previousQty;
                            averageTransaction.TaxCost = averageTransaction.Qty * averageTransaction.TaxCost / previousQty;
                            totalRemainingQty = averageTransaction.Qty;
                            totalShipping = averageTransaction.Shipping;
                            totalTaxCost = averageTransaction.TaxCost;
                            averageQty = averageTransaction.UnitCost * averageTransaction.Qty;
                        }
                    }
                    previousTransactionID = averageTransaction.TransactionID;
                }
                averageTransactionList.Save();
                // Unlike the cost path there is no positive-total check: a total of 0 or less
                // still becomes TotalQty, but costs are only recomputed when it is positive.
                if (averageTransactionList != null && averageTransactionList.Count > 0)
                {
                    AverageCost averageCost = AverageCost.Get(averageTransactionList[0].AverageCostID);
                    oldReceiveLineItemTotal = averageCost.UnitCost + (averageCost.Shipping / averageCost.TotalQty) + (averageCost.TaxCost / averageCost.TotalQty);
                    averageCost.TotalQty = totalRemainingQty;
                    if (totalRemainingQty > 0)
                    {
                        averageCost.UnitCost = averageQty / totalRemainingQty;
                        averageCost.Shipping = totalShipping;
                        averageCost.TaxCost = totalTaxCost;
                    }
                    averageCost.Save();

                    transactionID = averageCost.TransactionID;
                    // Reserve rows take the average's new costs, prorated by its TotalQty.
                    UpdateReserveTransactionsCost(averageCost.PartID, transactionID, averageCost.UnitCost, averageCost.Shipping, averageCost.TaxCost, averageCost.TotalQty);

                    if (transactionID > 0)
                    {
                        Transaction transaction = Transaction.Get(transactionID);
                        if (totalRemainingQty > 0)
                        {
                            transaction.Qty = averageCost.TotalQty;
                        }

                        // When a receipt is deleted, transactionInfo stays null, and the first
                        // test short-circuits before it is read.
                        if (transaction.QtyLeft >= 0)
                        {
                            if (deletedTransactionID != null || transaction.TransactionID == transactionInfo.TransactionID)
                            {
                                transaction.QtyLeft = transaction.QtyLeft + qty;
                            }
                        }

                        transaction.UnitCost = averageCost.UnitCost;
                        transaction.Shipping = averageCost.Shipping;
                        transaction.TaxCost = averageCost.TaxCost;
                        // A row marked Delete keeps no stock whatever the change.
                        if (transaction.InOutStatus == (int)InventoryTransactionStatus.Delete)
                        {
                            transaction.QtyLeft = 0;
                        }
                        transaction.Save();
                        TransactionOtherChargeInfoList transactionOtherChargeInfos = TransactionOtherChargeInfoList.GetInfoList(transactionID);

                        decimal AvgTransactionOtherChargesCost;
                        AvgTransactionOtherChargesCost = 0.00M;
                        foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfos)
                        {
                            // Per-unit all-in charges of the row before recalculation: OriginalQty
                            // 10, charge 1.5 and tax 5 give (15 + 5) / 10 = 2. It goes on as the
                            // old charge cost for the billing adjustment.
                            AvgTransactionOtherChargesCost = AvgTransactionOtherChargesCost + (transaction.OriginalQty * transactionOtherChargeInfo.UnitCost) + transactionOtherChargeInfo.TaxCost;
                        }

                        if (transaction.OriginalQty > 0)
                        {
                            AvgTransactionOtherChargesCost = AvgTransactionOtherChargesCost / transaction.OriginalQty;
                        }
                        else
                        {
                            AvgTransactionOtherChargesCost = 0.00M;
                        }

                        OtherChargeAverageCalculation(transactionID, averageTransactionList, transaction.TransactionOtherChargeList, transaction.Qty, (transaction.QtyLeft == 0.00M ? transaction.Qty : transaction.QtyLeft), referenceID, false, oldReceiveLineItemTotal, 0.00M, adjustmentTransactionID);

                        // The average's totals become the inputs for the next level.
                        unitCost = transaction.UnitCost;
                        shipping = transaction.Shipping;
                        taxCost = transaction.TaxCost;
                        updatedQty = transaction.Qty;
                        // For a deleted row, the first member's transaction stands in when
                        // repricing what was drawn.
                        int actualTransactionID = transaction.InOutStatus == (int)InventoryTransactionStatus.Delete ? averageTransactionList[0].TransactionID : transaction.TransactionID;
                        // With a total of 0, the shipping and tax totals are passed without
                        // dividing.
                        if (averageCost.TotalQty != 0)
                        {
                            UpdateReceiveLineItemsTransactionsCost(actualTransactionID, transaction.UnitCost, averageCost.Shipping / averageCost.TotalQty, averageCost.TaxCost / averageCost.TotalQty, AvgTransactionOtherChargesCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty, deletedTransactionID);
                            UpdateFuelDispensedTransactionCost(actualTransactionID, averageCost.PartID, transaction.UnitCost, averageCost.Shipping / averageCost.TotalQty, averageCost.TaxCost / averageCost.TotalQty, referenceID);
                        }
                        else
                        {
                            UpdateReceiveLineItemsTransactionsCost(actualTransactionID, transaction.UnitCost, averageCost.Shipping, averageCost.TaxCost, AvgTransactionOtherChargesCost, referenceID, oldReceiveLineItemTotal, oldReceiveQty, deletedTransactionID);
                            UpdateFuelDispensedTransactionCost(actualTransactionID, averageCost.PartID, transaction.UnitCost, averageCost.Shipping, averageCost.TaxCost, referenceID);
                        }
                        averageTransactionList = AverageTransactionList.Get(transaction.TransactionID);
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds other charges along the average chain from a receipt. At each level the
        /// average's current per-unit charges, unit cost plus tax over TotalQty, are taken as the
        /// old figure; the charges are recomputed from the members with adjustments on, and the
        /// walk moves to the averages fed by that row.
        /// </summary>
        private static void RecalculateTransactionOtherChargesForAvgCostMethod(int receiptTransactionID, int referenceID, decimal oldReceiveLineItemTotal, int? adjustmentTransactionID = null)
        {
            AverageTransactionList averageTransactionList = AverageTransactionList.Get(receiptTransactionID);
            int transactionID = receiptTransactionID;
            while (averageTransactionList.Count > 0)
            {
                decimal totalUnitCost = 0.00M;
                decimal totalTaxCost = 0.00M;
                decimal totalOtherChargesCost = 0.00M;
                AverageCost averageCost = AverageCost.Get(averageTransactionList[0].AverageCostID);
                transactionID = averageCost.TransactionID;

                foreach (TransactionOtherCharge transactionOtherCharge in averageCost.TransactionOtherChargeList)
                {
                    totalUnitCost = totalUnitCost + transactionOtherCharge.UnitCost;
                    // A TotalQty of 0 leaves tax out of the old figure.
                    if (averageCost.TotalQty != decimal.Zero)
                    {
                        totalTaxCost = totalTaxCost + (transactionOtherCharge.TaxCost / averageCost.TotalQty);
                    }
                }
                totalOtherChargesCost = totalUnitCost + totalTaxCost;

                if (transactionID > 0)
                {
                    Transaction transaction = Transaction.Get(transactionID);
                    decimal totalOtherChargeQtyLeft = transaction.QtyLeft == 0.00M ? transaction.Qty : transaction.QtyLeft;

                    OtherChargeAverageCalculation(transactionID, averageTransactionList, transaction.TransactionOtherChargeList, transaction.Qty, totalOtherChargeQtyLeft, referenceID, true, oldReceiveLineItemTotal, totalOtherChargesCost, adjustmentTransactionID);
                    averageTransactionList = AverageTransactionList.Get(transaction.TransactionID);
                }
            }
        }

        /// <summary>
        /// Rebuilds the charges on an average's row as the quantity-weighted average of its
        /// members' charges, then passes the result and the change in per-unit charges to the issue
        /// and fuel update. Cost-adjustment members other than adjustmentTransactionID are skipped.
        /// Each member's own charges are first refreshed from its receipt, and charge types that no
        /// member holds are removed from the average.
        /// </summary>
        internal static void OtherChargeAverageCalculation(int transactionID, AverageTransactionList averageTransactionList, TransactionOtherChargeList avgTransactionOtherChargeList, decimal totalOtherChargeQty, decimal totalOtherChargeQtyLeft, int referenceID, bool isAdjustmentRequired, decimal oldReceiveLineItemTotal, decimal oldAvgTransactionOtherChargesCost = 0.00M, int? adjustmentTransactionID = null)
        {
            List<int> updatedOtherChargeTypes = avgTransactionOtherChargeList.Select(transactionOtherCharge => transactionOtherCharge.OtherChargeTypeID).ToList();
            TransactionOtherChargeList newAvgTransactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
            TransactionOtherChargeList localTransactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
            List<int> existingTransactionOtherChargeType = new List<int>();

            foreach (TransactionOtherCharge transactionOtherCharge in avgTransactionOtherChargeList)
            {
                // Existing charges are zeroed so they can serve as running totals.
                transactionOtherCharge.UnitCost = 0.00M;
                transactionOtherCharge.TaxCost = 0.00M;
            }
            foreach (AverageTransaction averageTransaction in averageTransactionList)
            {
                if (averageTransaction.InventoryTransactionTypeID == (int)InventoryTransactionType.CostAdjustment && averageTransaction.TransactionID != adjustmentTransactionID)
                {
                    continue;
                }

                TransactionInfo transactionInfo = TransactionInfo.GetInfo(averageTransaction.TransactionID);
                TransactionOtherChargeList transactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(averageTransaction.TransactionID);
                if (averageTransaction.ReceiptTransactionID != null)
                {
                    TransactionOtherChargeList transactionOtherChargeListIn = TransactionOtherChargeList.GetTransactionOtherChargeList(Convert.ToInt32(averageTransaction.ReceiptTransactionID));
                    if (transactionOtherChargeListIn != null)
                    {
                        foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList)
                        {
                            TransactionOtherCharge transactionOtherChargeInList = transactionOtherChargeListIn.FirstOrDefault(x => x.OtherChargeTypeID == transactionOtherCharge.OtherChargeTypeID);
                            if (transactionOtherChargeInList != null)
                            {
                                transactionOtherCharge.UnitCost = transactionOtherChargeInList.UnitCost;
                                // A member's tax is the receipt's tax scaled by the member
                                // charge's Qty over the receipt charge's Qty.
                                transactionOtherCharge.TaxCost = transactionOtherChargeInList.TaxCost * transactionOtherCharge.Qty / transactionOtherChargeInList.Qty;
                            }
                        }
                        transactionOtherChargeList.Save();
                    }
                }

                foreach (TransactionOtherCharge transactionOtherCharge in transactionOtherChargeList)
                {
                    if (!existingTransactionOtherChargeType.Contains(transactionOtherCharge.OtherChargeTypeID))
                    {
                        existingTransactionOtherChargeType.Add(transactionOtherCharge.OtherChargeTypeID);
                    }
                    if (updatedOtherChargeTypes.Contains(transactionOtherCharge.OtherChargeTypeID))
                    {
                        foreach (TransactionOtherCharge tempTransactionOtherCharge in avgTransactionOtherChargeList)
                        {
                            if (tempTransactionOtherCharge.OtherChargeTypeID == transactionOtherCharge.OtherChargeTypeID)
                            {
                                // Unit cost is summed weighted by the member's quantity and
                                // divided by the total later: members of 4 at 2 and 6 at 3 give 26
                                // / 10 = 2.6.
                                tempTransactionOtherCharge.UnitCost = tempTransactionOtherCharge.UnitCost + (transactionOtherCharge.UnitCost * averageTransaction.Qty);
                                // Tax is the member row's tax per unit times the units it put into
                                // the average.
                                tempTransactionOtherCharge.TaxCost = tempTransactionOtherCharge.TaxCost + (transactionOtherCharge.TaxCost / transactionInfo.Qty * averageTransaction.Qty);
                            }
                        }
                    }
                    else
                    {
                        // Types not yet on the average collect in a local list; its entries always
                        // carry this average's transactionID, so the match is by type.
                        if (localTransactionOtherChargeList.Any(item => item.TransactionID == transactionID && item.OtherChargeTypeID == transactionOtherCharge.OtherChargeTypeID))
                        {
                            TransactionOtherCharge localTransactionOtherCharge = localTransactionOtherChargeList.First(item => item.TransactionID == transactionID && item.OtherChargeTypeID == transactionOtherCharge.OtherChargeTypeID);
                            // The local unit cost is divided by the total as each member is added,
                            // so it ends as the same weighted average.
                            localTransactionOtherCharge.UnitCost = localTransactionOtherCharge.UnitCost + (transactionOtherCharge.UnitCost * averageTransaction.Qty) / totalOtherChargeQty;
                        }
                        else
                        {
                            TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                            newTransactionOtherCharge.TransactionID = transactionID;
                            newTransactionOtherCharge.OtherChargeTypeID = transactionOtherCharge.OtherChargeTypeID;
                            // With a total Qty of 0 the new entry is added with no cost.
                            if (totalOtherChargeQty != decimal.Zero)
                            {
                                newTransactionOtherCharge.UnitCost = (transactionOtherCharge.UnitCost * averageTransaction.Qty) / totalOtherChargeQty;
                                newTransactionOtherCharge.TaxCost = (transactionOtherCharge.TaxCost / transactionOtherCharge.Qty * averageTransaction.Qty);
                            }
                            localTransactionOtherChargeList.Add(newTransactionOtherCharge);
                        }
                    }
                }
            }

            // Walked backward so removing by index leaves the indexes still to visit unchanged.
            for (int otherChargeTypeCount = avgTransactionOtherChargeList.Count - 1; otherChargeTypeCount >= 0; otherChargeTypeCount--)
            {
                if (!existingTransactionOtherChargeType.Contains(avgTransactionOtherChargeList[otherChargeTypeCount].OtherChargeTypeID))
                {
                    avgTransactionOtherChargeList.Remove(avgTransactionOtherChargeList[otherChargeTypeCount]);
                }
                else
                {
                    if (totalOtherChargeQty != decimal.Zero)
                    {
                        avgTransactionOtherChargeList[otherChargeTypeCount].UnitCost = avgTransactionOtherChargeList[otherChargeTypeCount].UnitCost / totalOtherChargeQty;
                    }
                    newAvgTransactionOtherChargeList.Add(avgTransactionOtherChargeList[otherChargeTypeCount]);
                }
            }

            foreach (TransactionOtherCharge transactionOtherCharge in localTransactionOtherChargeList)
            {
                avgTransactionOtherChargeList.Add(transactionOtherCharge);
                newAvgTransactionOtherChargeList.Add(transactionOtherCharge);
            }
            // The rebuilt charges, old types and new, are saved on the average's row before the
            // new cost is read back.
            avgTransactionOtherChargeList.Save();

            decimal avgTransactionOtherChargesCost; // avgTransactionOtherChargesCost :- Avg other charge cost after edit in upfront charges

            decimal adjustedValue;
            avgTransactionOtherChargesCost = 0.00M;
            adjustedValue = 0.00M;
            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transactionID))
            {
                avgTransactionOtherChargesCost += transactionOtherChargeInfo.UnitCost;
                adjustedValue += (transactionOtherChargeInfo.TaxCost / totalOtherChargeQty);
            }
            // The change in per-unit charges, unit cost plus tax over the total: a new 3 against
            // an old 2.8 gives 0.2, which the billing adjustments multiply by quantity.
            adjustedValue = avgTransactionOtherChargesCost + adjustedValue - oldAvgTransactionOtherChargesCost;
            UpdateReceiveLineItemsTransactionsOtherCharges(transactionID, newAvgTransactionOtherChargeList, referenceID, isAdjustmentRequired, oldReceiveLineItemTotal, adjustedValue);
        }

        /// <summary>
        /// Applies a signed change in received quantity to a receipt. Under FIFO/LIFO a reduction
        /// larger than QtyLeft is refused, since stock already drawn cannot be taken back;
        /// otherwise Qty and QtyLeft both move. Under moving average a reduction must pass
        /// ValidateAvgCostingQty; then only Qty changes here and the chain method moves the rest.
        /// Returns false, saving nothing, when refused.
        /// </summary>
        internal static bool UpdateReceiveLineItemsTransactionsQty(int partID, int referenceID, decimal updatedQty, DateTime utcTransactionDate, decimal oldReceiveLineItemTotal, decimal oldReceiveQty)
        {
            CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            Transaction receiptTransaction = Transaction.Get(partID, InventoryTransactionType.AssetIn, referenceID);
            if (costingMethodType != CostingMethodType.MovingAverage)
            {
                // Example: QtyLeft 3 with a change of -5 is refused; -2 turns Qty 10 into 8 and
                // QtyLeft 3 into 1.
                if (updatedQty < 0 && !(receiptTransaction.QtyLeft >= decimal.MinusOne * updatedQty))
                {
                    return false;
                }
                receiptTransaction.Qty += updatedQty;
                receiptTransaction.QtyLeft += updatedQty;
                receiptTransaction.TransactionDate = utcTransactionDate;
                receiptTransaction.Save();
                return true;

            }
            else
            {
                if (updatedQty < 0)
                {
                    if (!ValidateAvgCostingQty(receiptTransaction, decimal.MinusOne * updatedQty, costingMethodType))
                    {
                        return false;
                    }
                }
                receiptTransaction.Qty = receiptTransaction.Qty + updatedQty;
                receiptTransaction.TransactionDate = utcTransactionDate;
                receiptTransaction.Save();
                UpdateReciveLineItemTransactionQtyForAvgCostMethod(receiptTransaction.TransactionID, receiptTransaction.UnitCost, receiptTransaction.Shipping, receiptTransaction.TaxCost, updatedQty, referenceID, oldReceiveLineItemTotal, oldReceiveQty, null, null);
                return true;
            }
        }

        /// <summary>
        /// Checks that updatedQty units can come off a receipt under moving average. The first
        /// layer the lookup returns must hold at least that many. The chain from the receipt is
        /// then followed, each step's average member needing at least that quantity, until it
        /// reaches the average whose row is that first layer. A shortfall, an empty lookup or an id
        /// of 0 returns false.
        /// </summary>
        internal static bool ValidateAvgCostingQty(Transaction receiptTransaction, decimal updatedQty, CostingMethodType costingMethod)
        {
            TransactionList partInTransactionList = TransactionList.GetInTransactionList(receiptTransaction.PartID, costingMethod);
            if (partInTransactionList != null && partInTransactionList.Count > 0)
            {
                int receiptTrnasactionIDForLast = partInTransactionList[0].TransactionID;
                int receiptTrnasactionIDForCurrent = receiptTransaction.TransactionID;
                if (partInTransactionList[0].QtyLeft >= updatedQty)
                {
                    try
                    {
                        while (receiptTrnasactionIDForCurrent > 0)
                        {
                            AverageTransactionInfo averageTransactionInfo = AverageTransactionInfo.GetInfo(receiptTrnasactionIDForCurrent);
                            if (averageTransactionInfo.Qty >= updatedQty)
                            {
                                AverageCost averageCost = AverageCost.Get(averageTransactionInfo.AverageCostID);
                                if (averageCost.TransactionID == receiptTrnasactionIDForLast)
                                {
                                    return true;
                                }
                                else
                                {
                                    receiptTrnasactionIDForCurrent = averageCost.TransactionID;
                                }
                            }
                            else
                            {
                                return false;
                            }
                        }
                    }
                    catch (DataPortalException ex)
                    {
                        // A lookup failure carrying the AverageTransactionInfoGet message ends the
                        // walk and falls through to false; any other failure is wrapped and
                        // rethrown.
                        if (!ex.Message.Contains(ExceptionResources.AverageTransactionInfoGet))
                        {
                            throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Answers whether qty units of a receipt can still be removed: under FIFO/LIFO its QtyLeft
        /// must cover them, and under moving average the chain check decides.
        /// </summary>
        public static bool ValidateDepletedLayerQtyLeft(int partID, int referenceID, decimal qty)
        {
            CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            Transaction receiptTransaction = Transaction.Get(partID, InventoryTransactionType.AssetIn, referenceID);
            if (costingMethod != CostingMethodType.MovingAverage)
            {
                if (receiptTransaction.QtyLeft >= qty)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return ValidateAvgCostingQty(receiptTransaction, qty, costingMethod);
            }
        }

        /// <summary>
        /// Sets one date on every row of the type and reference and saves them together.
        /// </summary>
        public static void UpdateTransactionDate(int partID, InventoryTransactionType inventoryTransactionType, int referenceID, DateTime utcTransactionDate)
        {
            TransactionList transactionList = TransactionList.GetTransactionList(partID, inventoryTransactionType, referenceID);

            foreach (Transaction transaction in transactionList)
            {
                transaction.TransactionDate = utcTransactionDate;
            }
            transactionList.Save();
        }

        /// <summary>
        /// Creates and saves a moving-average In entry at once. The receipt link falls back to
        /// referenceTransactionID when none is given, and the receipt's other charges are copied
        /// with their tax rescaled from the receipt's Qty to qty.
        /// </summary>
        internal static void AddAvgInTransaction(InventoryTransactionType inventoryTransactionType, int partID, int transactionReferenceID, decimal qty, decimal unitCost, decimal shipping, decimal taxCost, int referenceTransactionID, int? receiptTransactionID, DateTime utcTransactionDate)
        {
            AverageCost averageCost = AverageCost.NewAverageCost();
            averageCost.InventoryTransactionTypeID = (int)inventoryTransactionType;
            averageCost.ReferenceID = transactionReferenceID;
            averageCost.Qty = qty;
            averageCost.PartID = partID;
            averageCost.UnitCost = unitCost;
            averageCost.Shipping = shipping;
            averageCost.TaxCost = taxCost;
            averageCost.ReferenceTransactionID = referenceTransactionID;
            // Because referenceTransactionID is an int, the link always has a value after this
            // line.
            averageCost.ReceiptTransactionID = receiptTransactionID == null ? referenceTransactionID : receiptTransactionID;

            if (averageCost.ReceiptTransactionID != null)
            {
                TransactionOtherChargeList receiptTransactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(averageCost.ReceiptTransactionID.Value);
                if (receiptTransactionOtherChargeList.Count > 0 && receiptTransactionOtherChargeList != null)
                {
                    decimal totalQty;
                    totalQty = 0.00M;

                    if (averageCost.ReceiptTransactionID != null)
                    {
                        totalQty = TransactionInfo.GetInfo(averageCost.ReceiptTransactionID.Value).Qty;
                    }

                    TransactionOtherChargeList newTransactionOtherChargeList = TransactionOtherChargeList.NewChildTransactionOtherChargeList();
                    foreach (TransactionOtherCharge receiptTransactionOtherCharge in receiptTransactionOtherChargeList)
                    {
                        TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                        // Each copy keeps the TransactionID of the receipt's charge.
                        newTransactionOtherCharge.TransactionID = receiptTransactionOtherCharge.TransactionID;
                        newTransactionOtherCharge.OtherChargeTypeID = receiptTransactionOtherCharge.OtherChargeTypeID;
                        newTransactionOtherCharge.UnitCost = receiptTransactionOtherCharge.UnitCost;
                        // Example: receipt tax 12 on a receipt Qty of 6, for 2 units, gives 4.
                        newTransactionOtherCharge.TaxCost = (qty) * (receiptTransactionOtherCharge.TaxCost / totalQty);
                        newTransactionOtherChargeList.Add(newTransactionOtherCharge);
                    }
                    averageCost.TransactionOtherChargeList = newTransactionOtherChargeList;
                }
            }

            averageCost.TransactionDate = utcTransactionDate;
            averageCost.Save();
        }

        /// <summary>
        /// Brings a receipt's transaction charges in line with its receive line's charges and then
        /// spreads the change. Charges are matched by type: matches take the per-unit cost and
        /// AppliedTaxRate, types no longer listed are removed, and new types are added. Moving
        /// average then rebuilds charges down the chain; FIFO/LIFO rebuilds issue and direct-charge
        /// charges with adjustments. Return records along the chain, or for the receipt alone, are
        /// updated last. Failures are rethrown with the ReceiveOtherChargeDeleteConflict message.
        /// </summary>
        internal static void UpdateTransactionOtherCharge(int partID, int referenceID, decimal oldReceiveLineItemTotal, decimal otherChargesCostDifference = 0.00M, int? adjustmentTransactionID = null)
        {
            try
            {
                bool isUpdated;
                AverageTransactionList transactionList = null;

                decimal oldOtherChargeTax;
                decimal newOtherChargeTax;
                decimal newOtherChargeUnitCost;

                oldOtherChargeTax = 0.0M;
                newOtherChargeTax = 0.0M;
                newOtherChargeUnitCost = 0.0M;

                CostingMethodType costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                TransactionInfo receiveLineitemTransactionInfo = TransactionInfo.GetTransactionInfo(partID, referenceID, (int)InventoryTransactionType.AssetIn);
                TransactionOtherChargeList receiveLineitemTransactionOtherChargeList = TransactionOtherChargeList.GetTransactionOtherChargeList(receiveLineitemTransactionInfo.TransactionID);
                ReceiveOtherChargeInfoList recieveOtherChargeInfoList = ReceiveOtherChargeInfoList.GetReceiveOtherChargeInfoList(referenceID);
                // Types on the receipt before the sync; only receive charges whose type is not
                // here are added.
                List<int> existingOtherChargeTypes = receiveLineitemTransactionOtherChargeList.Select(transactionOtherCharge => transactionOtherCharge.OtherChargeTypeID).ToList();

                // Under FIFO/LIFO the old per-unit tax is kept for adjusting returns later: taxes
                // 3 and 1 on Qty 4 each give 1.
                if (costingMethod.Equals(CostingMethodType.FIFOLIFO))
                {
                    foreach (TransactionOtherCharge transactionOtherCharge in receiveLineitemTransactionOtherChargeList)
                    {
                        oldOtherChargeTax += (transactionOtherCharge.TaxCost / transactionOtherCharge.Qty);
                    }
                }

                if (recieveOtherChargeInfoList.Count == 0)
                {
                    // No receive charges left means the receipt keeps none.
                    receiveLineitemTransactionOtherChargeList.Clear();
                }
                else
                {
                    // A backward loop, so removing by index is safe.
                    for (int i = receiveLineitemTransactionOtherChargeList.Count - 1; i >= 0; i--)
                    {
                        isUpdated = false;
                        foreach (ReceiveOtherChargeInfo recieveOtherChargeInfo in recieveOtherChargeInfoList)
                        {
                            if (receiveLineitemTransactionOtherChargeList[i].OtherChargeTypeID == recieveOtherChargeInfo.OtherChargeTypeID)
                            {
                                // Per-unit cost from price and multiplier; the tax rate is stored
                                // as the tax figure unchanged.
                                receiveLineitemTransactionOtherChargeList[i].UnitCost = (recieveOtherChargeInfo.UnitPrice / recieveOtherChargeInfo.UnitMultiplier);
                                receiveLineitemTransactionOtherChargeList[i].TaxCost = recieveOtherChargeInfo.AppliedTaxRate;
                                isUpdated = true;
                                break;
                            }
                        }
                        if (!isUpdated)
                        {
                            receiveLineitemTransactionOtherChargeList.Remove(receiveLineitemTransactionOtherChargeList[i]);
                        }
                    }
                }
                foreach (ReceiveOtherChargeInfo recieveOtherChargeInfo in recieveOtherChargeInfoList)
                {
                    if (!existingOtherChargeTypes.Contains(recieveOtherChargeInfo.OtherChargeTypeID))
                    {
                        TransactionOtherCharge newTransactionOtherCharge = TransactionOtherCharge.NewChildTransactionOtherCharge();
                        newTransactionOtherCharge.TransactionID = receiveLineitemTransactionInfo.TransactionID;
                        newTransactionOtherCharge.OtherChargeTypeID = recieveOtherChargeInfo.OtherChargeTypeID;
                        newTransactionOtherCharge.UnitCost = recieveOtherChargeInfo.UnitPrice / recieveOtherChargeInfo.UnitMultiplier;
                        newTransactionOtherCharge.TaxCost = recieveOtherChargeInfo.AppliedTaxRate;
                        receiveLineitemTransactionOtherChargeList.Add(newTransactionOtherCharge);
                    }
                }
                receiveLineitemTransactionOtherChargeList.Save();

                if (costingMethod == CostingMethodType.MovingAverage)
                {
                    RecalculateTransactionOtherChargesForAvgCostMethod(receiveLineitemTransactionInfo.TransactionID, referenceID, oldReceiveLineItemTotal, adjustmentTransactionID);
                }
                else
                {
                    // Issues and direct charges of this receipt get rebuilt charges, with billing
                    // adjustments on and tied to this receipt.
                    UpdatePartIssueOtherCharge(PartsIssueList.GetPartsIssueList((int)InventoryTransactionType.PartsIssue, receiveLineitemTransactionInfo.TransactionID), referenceID, true, otherChargesCostDifference, receiveLineitemTransactionInfo.TransactionID);
                    UpdateDirectChargePartIssueOtherCharge(DirectChargePartsIssueList.GetDirectChargePartsIssueList((int)InventoryTransactionType.DirectCharge, receiveLineitemTransactionInfo.TransactionID), referenceID, true, otherChargesCostDifference, receiveLineitemTransactionInfo.TransactionID);
                }

                int transactionID = 0;
                int actualTransactionID = 0;
                if (costingMethod == CostingMethodType.MovingAverage)
                {
                    transactionList = AverageTransactionList.Get(receiveLineitemTransactionInfo.TransactionID);
                    bool isAdjustmentPresent = false;
                    // When the first level has one member, the average's own row is also passed as
                    // the original id at every level.
                    if (transactionList.Count == 1)
                    {
                        isAdjustmentPresent = true;
                    }
                    while (transactionList.Count > 0)
                    {
                        AverageCost averageCost = AverageCost.Get(transactionList[0].AverageCostID);
                        if (averageCost.TransactionID > 0)
                        {
                            transactionID = averageCost.TransactionID;
                            // For a deleted receipt, the first member's row stands in as the
                            // original id.
                            actualTransactionID = receiveLineitemTransactionInfo.InOutStatus == (int)InventoryTransactionStatus.Delete ? transactionList[0].TransactionID : transactionID;
                            UpdateReturnsTableForTransactionOtherCharge(oldOtherChargeTax, ref newOtherChargeTax, ref newOtherChargeUnitCost, costingMethod, transactionID, isAdjustmentPresent ? transactionID : actualTransactionID);
                        }
                        // The next level is read from the last average row found.
                        transactionList = AverageTransactionList.Get(transactionID);
                    }
                }
                else //FIFO/LIFO
                {
                    UpdateReturnsTableForTransactionOtherCharge(oldOtherChargeTax, ref newOtherChargeTax, ref newOtherChargeUnitCost, costingMethod, receiveLineitemTransactionInfo.TransactionID);
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.ReceiveOtherChargeDeleteConflict), ex, null);
            }
        }

        /// <summary>
        /// Refreshes other-charge figures on return inventory and returned part issues tied to a
        /// transaction, using per-unit charge cost and tax from its charges. Outside FIFO/LIFO
        /// those values are set outright. Under FIFO/LIFO, return tax moves by the change in
        /// per-unit tax times each matching row's Qty, and unit prices are rebuilt from the
        /// receipts of all rows. The two ref values serve as scratch totals.
        /// </summary>
        private static void UpdateReturnsTableForTransactionOtherCharge(decimal oldOtherChargeTax, ref decimal newOtherChargeTax, ref decimal newOtherChargeUnitCost, CostingMethodType costingMethod, int transactionID, int originalTransactionID = 0)
        {
            // With both ids 0 there is nothing to look up.
            if (transactionID == 0 && originalTransactionID == 0)
            {
                return;
            }

            decimal tempOtherChargesCost;
            decimal tempOtherChargesTax;
            tempOtherChargesCost = 0.0M;
            tempOtherChargesTax = 0.0M;
            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transactionID))
            {
                tempOtherChargesCost += transactionOtherChargeInfo.UnitCost;
                // Tax is taken per unit of each charge's Qty.
                tempOtherChargesTax += (transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty);
            }

            ReturnInventoryList returnInventoryList = ReturnInventoryList.GetReturnInventoryList((int)InventoryTransactionType.ReturnInventory, transactionID);
            foreach (ReturnInventory returnInventory in returnInventoryList)
            {
                if (!costingMethod.Equals(CostingMethodType.FIFOLIFO))
                {
                    returnInventory.OtherChargesUnitPrice = tempOtherChargesCost;
                    returnInventory.OtherChargesTaxCost = tempOtherChargesTax * (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty);
                }
                else
                {
                    TransactionInfoList transactionInfos = TransactionInfoList.GetInfoList(returnInventory.PartID, returnInventory.ReturnInventoryID, (int)InventoryTransactionType.ReturnInventory);
                    foreach (TransactionInfo transactionInfo in transactionInfos)
                    {
                        // Only rows drawn from this transaction, on returns with quantity still
                        // out, change tax. Example: per-unit tax from 0.5 to 0.8 on a row of 3
                        // adds 0.9.
                        if (transactionInfo.ReceiptTransactionID.Equals(transactionID))
                        {
                            if ((returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty) > 0)
                            {
                                if (oldOtherChargeTax >= tempOtherChargesTax)
                                {
                                    newOtherChargeTax = ((oldOtherChargeTax - tempOtherChargesTax) * transactionInfo.Qty);
                                    returnInventory.OtherChargesTaxCost = returnInventory.OtherChargesTaxCost - newOtherChargeTax;
                                }
                                else
                                {
                                    newOtherChargeTax = ((tempOtherChargesTax - oldOtherChargeTax) * transactionInfo.Qty);
                                    returnInventory.OtherChargesTaxCost = returnInventory.OtherChargesTaxCost + newOtherChargeTax;
                                }
                            }
                        }
                        newOtherChargeTax = 0.0M;
                    }

                    foreach (TransactionInfo transactionInfo in transactionInfos)
                    {
                        foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(Convert.ToInt32(transactionInfo.ReceiptTransactionID)))
                        {
                            newOtherChargeUnitCost += (transactionOtherChargeInfo.UnitCost * transactionInfo.Qty);
                        }
                    }

                    // Unit price is the row-weighted charge cost over the quantity still out; with
                    // nothing out, over the full ReturnQuantity; with no cost, the per-unit value.
                    if (newOtherChargeUnitCost != 0.0M && (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty) > 0)
                    {
                        returnInventory.OtherChargesUnitPrice = (newOtherChargeUnitCost / (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty));
                    }
                    else if (newOtherChargeUnitCost != 0.0M && (returnInventory.ReturnQuantity - returnInventory.ReturnedToInventoryQty) == 0)
                    {
                        returnInventory.OtherChargesUnitPrice = (newOtherChargeUnitCost / returnInventory.ReturnQuantity);
                    }
                    else
                    {
                        returnInventory.OtherChargesUnitPrice = tempOtherChargesCost;
                    }
                    newOtherChargeUnitCost = 0.0M;
                }
            }
            returnInventoryList.Save();

            // Returned issues are looked up by the original id first and by transactionID when
            // none are found.
            ReturnPartIssueList returnPartIssueList = ReturnPartIssueList.GetReturnPartIssueList((int)InventoryTransactionType.PartsIssueWrittenOff, originalTransactionID);
            if (returnPartIssueList.Count == 0)
            {
                returnPartIssueList = ReturnPartIssueList.GetReturnPartIssueList((int)InventoryTransactionType.PartsIssueWrittenOff, transactionID);
            }
            foreach (ReturnPartIssue returnPartIssue in returnPartIssueList)
            {
                // Returns with nothing still out keep their figures.
                if (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty > 0)
                {
                    if (!costingMethod.Equals(CostingMethodType.FIFOLIFO))
                    {
                        returnPartIssue.OtherChargesUnitPrice = tempOtherChargesCost;
                        returnPartIssue.OtherChargesTaxCost = tempOtherChargesTax * (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty);
                    }
                    else
                    {
                        TransactionInfoList transactionInfos = TransactionInfoList.GetInfoList(returnPartIssue.PartID, returnPartIssue.ReturnPartIssueID, (int)InventoryTransactionType.PartsIssueAccepted);
                        if (transactionInfos.Count == 0)
                        {
                            transactionInfos = TransactionInfoList.GetInfoList(returnPartIssue.PartID, returnPartIssue.ReturnPartIssueID, (int)InventoryTransactionType.PartsIssueWrittenOff);
                        }
                        newOtherChargeUnitCost = 0.0M;
                        newOtherChargeTax = 0.0M;
                        foreach (TransactionInfo transactionInfo in transactionInfos)
                        {
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(Convert.ToInt32(transactionInfo.ReceiptTransactionID)))
                            {
                                // Each row counts its QtyLeft at its receipt's charges, with tax
                                // per unit of the charge Qty.
                                newOtherChargeUnitCost += (transactionInfo.QtyLeft * transactionOtherChargeInfo.UnitCost);
                                newOtherChargeTax += ((transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty) * transactionInfo.QtyLeft);
                            }
                        }
                        returnPartIssue.OtherChargesTaxCost = newOtherChargeTax;
                        returnPartIssue.OtherChargesUnitPrice = (newOtherChargeUnitCost / (returnPartIssue.ReturnQty - returnPartIssue.ReturnedToInventoryQty));
                    }
                }
            }

            returnPartIssueList.Save();
        }

        /// <summary>
        /// Copies the current unit cost and tax of each core-deposit charge onto the return core
        /// records linked to it by PartIssueOtherChargeID. Cores with no matching core-deposit
        /// charge keep their values, and a null list skips everything.
        /// </summary>
        private static void ReturnCoreSave(int partsIssueID, PartIssueOtherChargeList partIssueOtherChargeList)
        {
            if (partIssueOtherChargeList != null)
            {
                ReturnCoreList returnCoreList = ReturnCoreList.GetPartIssueReturnCoreList(partsIssueID, true);
                IEnumerable<PartIssueOtherCharge> partIssueOtherChargesWithCoreDeposit = partIssueOtherChargeList.Where(otherCharge => otherCharge.IsCoreDeposit);

                foreach (ReturnCore core in returnCoreList)
                {
                    PartIssueOtherCharge partIssueOtherCharge = partIssueOtherChargesWithCoreDeposit.FirstOrDefault(x => x.PartIssueOtherChargeID == core.PartIssueOtherChargeID.Value);
                    if (partIssueOtherCharge != null)
                    {
                        core.UnitPrice = partIssueOtherCharge.UnitCost;
                        core.TaxCost = partIssueOtherCharge.TaxCost;
                    }
                }

                returnCoreList.Save();
            }
        }

        /// <summary>
        /// For each issue, rebuilds its other charges from its Out rows, merges them into the
        /// stored ones and syncs return cores. Issues on a statement get a billing adjustment of
        /// the per-unit change times quantity when isAdjustmentRequired and the account setting
        /// allow it. Charges are saved only for issues not fully returned.
        /// </summary>
        internal static void UpdatePartIssueOtherCharge(PartsIssueList partsIssueList, int referenceID, bool isAdjustmentRequired, decimal otherChargesCostDifference = 0.00M, int receiptTransactionID = 0)
        {
            decimal otherChargesCost;
            otherChargesCost = 0.00M;

            foreach (PartsIssue partsIssue in partsIssueList)
            {
                PartIssueOtherChargeList partIssueOtherChargeList = CreatePartIssueOtherChargeList(partsIssue.PartsID, partsIssue.PartsIssueID, AdjustmentDocumentType.AdjustToWorkOrder);
                UpdateExistingPartsIssueOtherCharge(partsIssue.PartIssueOtherChargeList, partIssueOtherChargeList);
                ReturnCoreSave(partsIssue.PartsIssueID, partsIssue.PartIssueOtherChargeList);

                // The setting is read again for every issue.
                CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                if (partsIssue.StatementID != null && isAdjustmentRequired && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
                        TransactionInfoList transactionList = TransactionInfoList.GetInfoList(partsIssue.PartsID, partsIssue.PartsIssueID, (int)InventoryTransactionType.PartsIssue);
                        decimal previousPartIssueCost = BussinessInfoHelper.GetTotalOldPartIssueCost(transactionList, 0);
                        foreach (var transactionInfo in transactionList)
                        {
                            // Only rows drawn from receiptTransactionID are adjusted; with the
                            // default of 0, only rows whose receipt id is 0 match.
                            if (receiptTransactionID == transactionInfo.ReceiptTransactionID)
                            {
                                // Example: a change of 0.2 on QtyLeft 5 with markup 0.1 gives 1.1.
                                otherChargesCost = otherChargesCostDifference * transactionInfo.QtyLeft * (1 + partsIssue.Markup);
                                decimal adjustmentBillingAmount = (previousPartIssueCost * (1 + partsIssue.Markup)) - otherChargesCost;
                                string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);
                                BusinessHelper.AddAdjustment(partsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), otherChargesCost, null, false);
                            }
                        }
                    }
                    else
                    {
                        // Under moving average the issue's receipt row gives the average cost, and
                        // the whole net issued quantity is adjusted.
                        decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(Convert.ToInt32(TransactionInfo.GetTransactionInfo(partsIssue.PartsID, partsIssue.PartsIssueID, (int)(InventoryTransactionType.PartsIssue)).ReceiptTransactionID));
                        otherChargesCost = otherChargesCostDifference * partsIssue.NetIssuedQty * (1 + partsIssue.Markup);
                        decimal adjustmentBillingAmount = (partIssueCost * (partsIssue.NetIssuedQty) * (1 + partsIssue.Markup)) - otherChargesCost;
                        string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, partsIssue.DocumentID, partsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), partsIssue.PartNumber, partsIssue.PartsIssueID);
                        BusinessHelper.AddAdjustment(partsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), otherChargesCost, null, false);
                    }
                }

                if (partsIssue.Qty != partsIssue.TotalReturnToInventoryQty + partsIssue.TotalReturnToVendorQty)
                {
                    partsIssue.PartIssueOtherChargeList.Save();
                }
            }
        }

        /// <summary>
        /// Builds, without saving, the other charges an issue should carry from its Out rows. Each
        /// row's receipt, or the row itself without one, supplies charges. Entries of one type are
        /// merged: unit cost becomes the QtyLeft-weighted average, tax adds each row's share, and
        /// Qty sums the rows.
        /// </summary>
        internal static PartIssueOtherChargeList CreatePartIssueOtherChargeList(int partID, int partsIssueID, AdjustmentDocumentType documentType)
        {
            PartIssueOtherChargeList partIssueOtherChargeList = PartIssueOtherChargeList.NewPartIssueOtherChargeList();

            int receiptTransactionID = 0;
            decimal receiptTransactionQty;
            receiptTransactionQty = 0.0M;

            // documentType picks PartsIssue rows for work orders and DirectCharge rows otherwise.
            TransactionInfoList transactionInfoList = TransactionInfoList.GetInfoList(partID, partsIssueID, documentType == AdjustmentDocumentType.AdjustToWorkOrder ? (int)InventoryTransactionType.PartsIssue : (int)InventoryTransactionType.DirectCharge, (int)InventoryTransactionStatus.Out);

            foreach (TransactionInfo transactionInfo in transactionInfoList)
            {
                if (transactionInfo.ReceiptTransactionID != null)
                {
                    receiptTransactionID = transactionInfo.ReceiptTransactionID.Value;
                    receiptTransactionQty = TransactionInfo.GetInfo(receiptTransactionID).Qty;
                }
                else
                {
                    receiptTransactionID = transactionInfo.TransactionID;
                    receiptTransactionQty = transactionInfo.Qty;
                }

                TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(receiptTransactionID);
                bool isUpdated = false;
                decimal updateQty = 0.0M;
                foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                {
                    isUpdated = false;
                    foreach (PartIssueOtherCharge partIssueOtherCharge in partIssueOtherChargeList)
                    {
                        if (transactionOtherChargeInfo.OtherChargeTypeID == partIssueOtherCharge.OtherChargeTypeID)
                        {
                            updateQty = partIssueOtherCharge.Qty + transactionInfo.QtyLeft;
                            // Example: an entry of 2 units at 3 merged with a row of 3 units at 4
                            // gives (6 + 12) / 5 = 3.6.
                            partIssueOtherCharge.UnitCost = ((partIssueOtherCharge.UnitCost * partIssueOtherCharge.Qty) + ((transactionOtherChargeInfo.UnitCost) * (transactionInfo.QtyLeft))) / updateQty;
                            if (receiptTransactionQty != decimal.Zero)
                            {
                                // Tax is the receipt total prorated by the row's QtyLeft; a
                                // receipt Qty of 0 adds none.
                                partIssueOtherCharge.TaxCost = partIssueOtherCharge.TaxCost + (transactionInfo.QtyLeft * (transactionOtherChargeInfo.TaxCost / receiptTransactionQty));
                            }
                            partIssueOtherCharge.Qty = updateQty;
                            isUpdated = true;
                            break;
                        }
                    }

                    if (!isUpdated)
                    {
                        PartIssueOtherCharge newPartIssueOtherCharge = PartIssueOtherCharge.NewChildPartIssueOtherCharge();
                        newPartIssueOtherCharge.PartIssueID = partsIssueID;
                        // A merged entry keeps the TransactionOtherChargeID of the first charge of
                        // its type.
                        newPartIssueOtherCharge.TransactionOtherChargeID = transactionOtherChargeInfo.TransactionOtherChargeID;
                        newPartIssueOtherCharge.OtherChargeTypeID = transactionOtherChargeInfo.OtherChargeTypeID;
                        newPartIssueOtherCharge.IsCoreDeposit = TLOtherChargeType.Get(transactionOtherChargeInfo.OtherChargeTypeID).IsCoreDeposit;
                        newPartIssueOtherCharge.UnitCost = transactionOtherChargeInfo.UnitCost;
                        if (receiptTransactionQty != decimal.Zero)
                        {
                            newPartIssueOtherCharge.TaxCost = transactionInfo.QtyLeft * (transactionOtherChargeInfo.TaxCost / receiptTransactionQty);
                        }
                        newPartIssueOtherCharge.Qty = transactionInfo.QtyLeft;
                        partIssueOtherChargeList.Add(newPartIssueOtherCharge);
                    }
                }
            }
            return partIssueOtherChargeList;
        }

        /// <summary>
        /// Merges freshly built issue charges into the stored list, matched by
        /// TransactionOtherChargeID: matches take the new values, unmatched stored entries are
        /// removed, and built entries whose id was not stored before are added as new children.
        /// </summary>
        internal static void UpdateExistingPartsIssueOtherCharge(PartIssueOtherChargeList existingPartsIssueOtherChargeList, PartIssueOtherChargeList createdPartsIssueOtherChargeList)
        {
            // Ids are captured before the merge; a stored entry with a null id matches only a
            // built entry whose id is also null, and is removed otherwise.
            List<int> existingOtherChargeType = existingPartsIssueOtherChargeList.Where(partIssueOtherCharge => partIssueOtherCharge.TransactionOtherChargeID != null).Select(partIssueOtherCharge => partIssueOtherCharge.TransactionOtherChargeID.Value).ToList();
            bool isUpdated = false;

            // Walked backward so removing by index leaves the indexes still to visit unchanged.
            for (int existingPartIssueOtherChargeCount = existingPartsIssueOtherChargeList.Count - 1; existingPartIssueOtherChargeCount >= 0; existingPartIssueOtherChargeCount--)
            {
                isUpdated = false;
                foreach (PartIssueOtherCharge createdPartIssueOtherCharge in createdPartsIssueOtherChargeList)
                {
                    if (existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount].TransactionOtherChargeID == createdPartIssueOtherCharge.TransactionOtherChargeID)
                    {
                        existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount].IsCoreDeposit = createdPartIssueOtherCharge.IsCoreDeposit;
                        existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount].UnitCost = createdPartIssueOtherCharge.UnitCost;
                        existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount].TaxCost = createdPartIssueOtherCharge.TaxCost;
                        existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount].Qty = createdPartIssueOtherCharge.Qty;
                        isUpdated = true;
                        break;
                    }
                }

                if (!isUpdated)
                {
                    existingPartsIssueOtherChargeList.Remove(existingPartsIssueOtherChargeList[existingPartIssueOtherChargeCount]);
                }
            }

            foreach (PartIssueOtherCharge partIssueOtherCharge in createdPartsIssueOtherChargeList)
            {
                if (partIssueOtherCharge.TransactionOtherChargeID != null && !existingOtherChargeType.Contains(partIssueOtherCharge.TransactionOtherChargeID.Value))
                {
                    PartIssueOtherCharge newPartIssueOtherCharge = PartIssueOtherCharge.NewChildPartIssueOtherCharge();
                    newPartIssueOtherCharge.PartIssueID = partIssueOtherCharge.PartIssueID;
                    newPartIssueOtherCharge.TransactionOtherChargeID = partIssueOtherCharge.TransactionOtherChargeID;
                    newPartIssueOtherCharge.OtherChargeTypeID = partIssueOtherCharge.OtherChargeTypeID;
                    newPartIssueOtherCharge.IsCoreDeposit = partIssueOtherCharge.IsCoreDeposit;
                    newPartIssueOtherCharge.UnitCost = partIssueOtherCharge.UnitCost;
                    newPartIssueOtherCharge.TaxCost = partIssueOtherCharge.TaxCost;
                    newPartIssueOtherCharge.Qty = partIssueOtherCharge.Qty;
                    existingPartsIssueOtherChargeList.Add(newPartIssueOtherCharge);
                }
            }
        }

        /// <summary>
        /// Direct-charge counterpart of UpdatePartIssueOtherCharge: same rebuild, merge, core sync,
        /// optional billing adjustment and conditional save.
        /// </summary>
        internal static void UpdateDirectChargePartIssueOtherCharge(DirectChargePartsIssueList partsIssueList, int referenceID, bool isAdjustmentRequired, decimal otherChargesCostDifference = 0.00M, int receiptTransactionID = 0)
        {
            decimal otherChargesCost;
            otherChargesCost = 0.00M;

            foreach (DirectChargePartsIssue directChargePartsIssue in partsIssueList)
            {
                PartIssueOtherChargeList partIssueOtherChargeList = CreatePartIssueOtherChargeList(directChargePartsIssue.PartID, directChargePartsIssue.PartsIssueID, AdjustmentDocumentType.DirectCharge);
                UpdateExistingPartsIssueOtherCharge(directChargePartsIssue.PartIssueOtherChargeList, partIssueOtherChargeList);
                ReturnCoreSave(directChargePartsIssue.PartsIssueID, directChargePartsIssue.PartIssueOtherChargeList);

                CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                if (directChargePartsIssue.StatementID != null && isAdjustmentRequired && BusinessHelper.CheckAccountSettingBillingAdjustmentToAsset())
                {
                    if (costingMethodType == CostingMethodType.FIFOLIFO)
                    {
                        TransactionInfoList transactionList = TransactionInfoList.GetInfoList(directChargePartsIssue.PartID, directChargePartsIssue.PartsIssueID, (int)InventoryTransactionType.DirectCharge);
                        decimal previousPartIssueCost = BussinessInfoHelper.GetTotalOldPartIssueCost(transactionList, 0);
                        foreach (var transactionInfo in transactionList)
                        {
                            if (receiptTransactionID == transactionInfo.ReceiptTransactionID)
                            {
                                otherChargesCost = otherChargesCostDifference * transactionInfo.QtyLeft * (1 + directChargePartsIssue.Markup);
                                decimal adjustmentBillingAmount = (previousPartIssueCost * (1 + directChargePartsIssue.Markup)) - otherChargesCost;
                                string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                                BusinessHelper.AddAdjustment(directChargePartsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), otherChargesCost, null, false);
                            }
                        }
                    }
                    else
                    {
                        decimal partIssueCost = BussinessInfoHelper.GetAveragePartIssueCost(Convert.ToInt32(TransactionInfo.GetTransactionInfo(directChargePartsIssue.PartID, directChargePartsIssue.PartsIssueID, (int)(InventoryTransactionType.DirectCharge)).ReceiptTransactionID));
                        otherChargesCost = otherChargesCostDifference * directChargePartsIssue.NetIssuedQty * (1 + directChargePartsIssue.Markup);
                        decimal adjustmentBillingAmount = (partIssueCost * directChargePartsIssue.NetIssuedQty * (1 + directChargePartsIssue.Markup)) - otherChargesCost;
                        string adjustmentReason = string.Format(StringResources.AdjustmentReasonReceiptEdited, directChargePartsIssue.DocumentID, directChargePartsIssue.StatementID.Value, string.Format("{0:0.00000}", adjustmentBillingAmount), directChargePartsIssue.PartNumber, directChargePartsIssue.PartsIssueID);
                        BusinessHelper.AddAdjustment(directChargePartsIssue.DocumentID, string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID)), otherChargesCost, null, false);
                    }
                }

                if (directChargePartsIssue.Qty != directChargePartsIssue.TotalReturnToInventoryQty + directChargePartsIssue.TotalReturnToVendorQty)
                {
                    directChargePartsIssue.PartIssueOtherChargeList.Save();
                }
            }
        }

        /// <summary>
        /// Records stock brought in by merging parts, only under moving average, with the
        /// AverageCost flagged IsBeingMerged; under FIFO/LIFO this writes nothing.
        /// </summary>
        public static void CreateInventoryInTransactionWhileMergingPart(InventoryTransactionType partTransactionStatus, DateTime utcTransactionDate, int partID, int transactionReferenceID, decimal qty, decimal unitCost, decimal shipping, decimal taxCost)
        {
            try
            {
                if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value) == (int)CostingMethodType.MovingAverage)
                {
                    AverageCost averageCost = AverageCost.NewAverageCost();
                    averageCost.InventoryTransactionTypeID = (int)partTransactionStatus;
                    averageCost.ReferenceID = transactionReferenceID;
                    averageCost.Qty = qty;
                    averageCost.TransactionDate = utcTransactionDate;
                    averageCost.PartID = partID;
                    averageCost.UnitCost = unitCost;
                    averageCost.Shipping = shipping;
                    averageCost.TaxCost = taxCost;
                    averageCost.IsBeingMerged = true;
                    averageCost.Save();
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Writes the part's current cost into the month's history when it differs from unitCost
        /// and is not zero. The cost and its shipping and tax come back through the ref values. A
        /// null unitCost never equals a decimal, so then only the zero test applies.
        /// </summary>
        public static void UpdatePartHistory(int partID, int year, int month, decimal? unitCost)
        {
            decimal partShipping = 0.00M;
            decimal partTax = 0.00M;
            decimal partUnitCost = 0.00M;

            int costingMethod = Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            // The lookup runs before the partID test, so it also runs for partID 0.
            decimal partActualUnitCost = TransactionInfoHelper.GetCurrentPartCostInfo(partID, costingMethod, ref partTax, ref partShipping, ref partUnitCost);

            if (partID != 0)
            {
                if (partActualUnitCost != unitCost && partActualUnitCost != decimal.Zero)
                {
                    FASTER.Business.Part.PartHistory partHistory = FASTER.Business.Part.PartHistory.Get(partID, year, month);
                    partHistory.UnitCost = partActualUnitCost;
                    partHistory.ShippingCost = partShipping;
                    partHistory.TaxCost = partTax;
                    partHistory.Save();
                }
            }
        }

        /// <summary>
        /// Adds stock at the costs given, with no other charges: an AverageCost under moving
        /// average, or else an In layer with QtyLeft equal to qty.
        /// </summary>
        public static void CreateInventoryInTransaction(int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate, InventoryTransactionType partTransactionStatus, decimal unitCost, decimal shippingCost, decimal taxCost)
        {
            try
            {
                if (Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value) == (int)CostingMethodType.MovingAverage)
                {
                    AverageCost averageCost = AverageCost.NewAverageCost();
                    averageCost.InventoryTransactionTypeID = (int)partTransactionStatus;
                    averageCost.ReferenceID = transactionReferenceID;
                    averageCost.Qty = qty;
                    averageCost.PartID = partID;
                    averageCost.UnitCost = unitCost;
                    averageCost.Shipping = shippingCost;
                    averageCost.TaxCost = taxCost;
                    averageCost.TransactionDate = utcTransactionDate;
                    averageCost.Save();
                }
                else
                {
                    Transaction transaction = Transaction.NewTransaction();
                    transaction.InventoryTransactionTypeID = (int)partTransactionStatus;
                    transaction.PartID = partID;
                    transaction.ReferenceID = transactionReferenceID;
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = shippingCost;
                    transaction.TaxCost = taxCost;
                    transaction.Qty = qty;
                    transaction.QtyLeft = qty;
                    transaction.InOutStatus = (int)InventoryTransactionStatus.In;
                    transaction.TransactionDate = utcTransactionDate;
                    transaction.Save();
                }
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Draws qty from the In layers in list order like the other Out method, but each Out row
        /// is priced with the caller's unitCost and full shippingCost, and tax is always 0. A draw
        /// split over two layers therefore records shippingCost on both rows.
        /// </summary>
        public static void CreateInventoryOutTransaction(InventoryTransactionType partTransactionStatus, int partID, int transactionReferenceID, decimal qty, DateTime utcTransactionDate, decimal unitCost, decimal shippingCost, decimal taxCost)
        {
            CostingMethodType costingMethod;

            try
            {
                costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
                TransactionList inTransactionList = TransactionList.GetInTransactionList(partID, costingMethod);
                TransactionList newTransactionList = TransactionList.NewTransactionList();
                decimal tax = 0.00M;

                foreach (Transaction transaction in inTransactionList)
                {
                    decimal remainingQty;
                    if (transaction.QtyLeft >= qty)
                    {
                        remainingQty = qty;
                        qty = 0;
                    }
                    else
                    {
                        remainingQty = transaction.QtyLeft;
                        qty = qty - transaction.QtyLeft;
                    }
                    transaction.QtyLeft -= remainingQty;

                    newTransactionList.AddTransaction(partTransactionStatus, partID, transactionReferenceID, remainingQty, unitCost, shippingCost, tax, InventoryTransactionStatus.Out, transaction.TransactionID, transaction.ReceiptTransactionID == null ? transaction.TransactionID : transaction.ReceiptTransactionID, utcTransactionDate);
                    if (qty == 0)
                    {
                        break;
                    }
                }

                inTransactionList.Save();
                newTransactionList.Save();
            }
            catch (Exception ex)
            {
                throw new DataPortalException(String.Format(StringResources.PerpetualException), ex, null);
            }
        }

        /// <summary>
        /// Snapshots the fuel transactions filled from a receipt with their current unit cost, for
        /// UpdateFuelUnitCost to compare after the receipt changes. Moving average follows the
        /// average chain; FIFO/LIFO looks only at the receipt's own fuel rows.
        /// </summary>
        public static Dictionary<int, decimal> FetchFuelTransactions(int recieveLineItemID, int partID)
        {
            Transaction receiptTransaction = Transaction.Get(partID, InventoryTransactionType.AssetIn, recieveLineItemID);
            var costingMethod = Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);
            Dictionary<int, decimal> fuelTransactions;

            if (costingMethod == (int)CostingMethodType.MovingAverage)
            {
                fuelTransactions = CalculateFuelCostForMovingAverage(partID, receiptTransaction.TransactionID);
            }
            else
            {
                fuelTransactions = CalculateFuelCost(partID, receiptTransaction.TransactionID);
            }

            return fuelTransactions;
        }

        public static Dictionary<int, decimal> CalculateFuelCost(int partID, int receiveLineItemID)
        {
            Dictionary<int, decimal> fuelTransactionIDs = new Dictionary<int, decimal>();

            TransactionList fuelDispensedTransactionList = TransactionList.GetFuelDispensedTransactionList(receiveLineItemID);

            foreach (Transaction fuelDispensedTransaction in fuelDispensedTransactionList)
            {
                // Only AssetFill rows still holding quantity count, and each fuel transaction is
                // added once.
                if (fuelDispensedTransaction.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetFill && fuelDispensedTransaction.QtyLeft > 0 && !fuelTransactionIDs.ContainsKey(fuelDispensedTransaction.ReferenceID))
                {
                    fuelTransactionIDs.Add(fuelDispensedTransaction.ReferenceID, CalculateFuelUnitCost(partID, fuelDispensedTransaction.ReferenceID));
                }
            }
            return fuelTransactionIDs;
        }

        /// <summary>
        /// Walks the average chain from the receipt, collecting the fuel transactions of each
        /// average's row.
        /// </summary>
        public static Dictionary<int, decimal> CalculateFuelCostForMovingAverage(int partID, int receiveLineItemID)
        {
            Dictionary<int, decimal> fuelTransactionIDs = new Dictionary<int, decimal>();
            AverageTransactionList averageTransactionList = AverageTransactionList.Get(receiveLineItemID);

            while (averageTransactionList.Count > 0)
            {
                AverageCost averageCost = AverageCost.Get(averageTransactionList[0].AverageCostID);
                int transactionID = averageCost.TransactionID;
                if (transactionID > 0)
                {
                    Transaction transaction = Transaction.Get(transactionID);
                    TransactionList fuelDispensedTransactionList = TransactionList.GetFuelDispensedTransactionList(transaction.TransactionID);

                    foreach (Transaction fuelDispensedTransaction in fuelDispensedTransactionList)
                    {
                        if (fuelDispensedTransaction.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetFill && fuelDispensedTransaction.QtyLeft > 0 && !fuelTransactionIDs.ContainsKey(fuelDispensedTransaction.ReferenceID))
                        {
                            fuelTransactionIDs.Add(fuelDispensedTransaction.ReferenceID, CalculateFuelUnitCost(partID, fuelDispensedTransaction.ReferenceID));
                        }
                    }
                    averageTransactionList = AverageTransactionList.Get(transaction.TransactionID);
                }
            }
            return fuelTransactionIDs;
        }

        /// <summary>
        /// Unit cost of a fuel transaction, built from its AssetFill Out rows that still hold
        /// quantity: unit cost, tax and shipping shares and receipt other charges, each times
        /// QtyLeft, summed and divided by the fuel transaction's Qty. Example: 40 units at 2.5 with
        /// no extras over a fuel Qty of 50 give 2. Each row needs a receipt link, since its Value
        /// is read.
        /// </summary>
        public static decimal CalculateFuelUnitCost(int partID, int fuelTransactionID)
        {
            decimal otherChargeCost;
            otherChargeCost = 0.0M;

            decimal costOfFuelIssued;
            costOfFuelIssued = 0.0M;

            decimal cost;
            cost = 0.0M;

            decimal shipping;
            shipping = 0.0M;
            decimal fuelCost;
            FuelTransaction fuelTransaction = FuelTransaction.Get(fuelTransactionID);

            foreach (TransactionInfo transactionInfo in TransactionInfoList.GetInfoList(partID, fuelTransactionID, (int)InventoryTransactionType.AssetFill, (int)InventoryTransactionStatus.Out))
            {
                if (transactionInfo.QtyLeft > 0)
                {
                    cost += (transactionInfo.QtyLeft * transactionInfo.UnitCost);
                    costOfFuelIssued += (transactionInfo.QtyLeft * (transactionInfo.TaxCost / transactionInfo.Qty));
                    shipping += (transactionInfo.QtyLeft * (transactionInfo.Shipping / transactionInfo.Qty));

                    int? transactionID = transactionInfo.ReceiptTransactionID;
                    foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in TransactionOtherChargeInfoList.GetInfoList(transactionID.Value))
                    {
                        otherChargeCost += (transactionInfo.QtyLeft * (transactionOtherChargeInfo.UnitCost + (transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty)));
                    }
                }
            }
            // A fuel Qty of 0 makes this division throw.
            fuelCost = (cost + shipping + costOfFuelIssued + otherChargeCost) / fuelTransaction.Qty;
            return fuelCost;
        }

        /// <summary>
        /// Reprices the AssetFillIssue, AssetFill and AssetIssue rows drawn from a receipt: unit
        /// cost as given, shipping and tax per unit times each row's Qty. In rows restart the
        /// average chain with no old totals, and the list is saved once.
        /// </summary>
        public static void UpdateFuelDispensedTransactionCost(int recieveLineItemTransactionID, int partID, decimal unitCost, decimal shipping, decimal taxCost, int referenceID)
        {
            TransactionList fuelDispensedTransactionList = TransactionList.GetFuelDispensedTransactionList(recieveLineItemTransactionID);

            foreach (Transaction transaction in fuelDispensedTransactionList)
            {
                if (transaction.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetFillIssue || transaction.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetFill || transaction.InventoryTransactionTypeID == (int)InventoryTransactionType.AssetIssue)
                {
                    transaction.UnitCost = unitCost;
                    transaction.Shipping = transaction.Qty * shipping;
                    transaction.TaxCost = transaction.Qty * taxCost;
                    if (transaction.InOutStatus == (int)InventoryTransactionStatus.In)
                    {
                        UpdateReciveLineItemTransactionForAvgCostMethod(transaction.TransactionID, transaction.UnitCost, transaction.Shipping, transaction.TaxCost, referenceID, null, null);
                    }
                }
            }
            fuelDispensedTransactionList.Save();
        }

        /// <summary>
        /// For each snapshotted fuel transaction, recomputes the unit cost. Unbilled ones just
        /// store the new cost; billed ones get an Adjustment for the cost change times Qty, raised
        /// by the markup when it is a percentage. Example: Qty 50 going from 3.00 to 3.10 is 5.00,
        /// or 6.00 with a percentage markup of 0.2. A zero change posts nothing.
        /// </summary>
        public static void UpdateFuelUnitCost(int partID, int referenceID, Dictionary<int, decimal> fuelTransactionIDs, bool isReceiptDeleted)
        {
            string adjustmentReason;
            decimal fuelCost;
            fuelCost = 0.0M;

            decimal oldFuelCost;
            oldFuelCost = 0.0M;

            decimal unitCostDifference;
            unitCostDifference = 0.0M;

            decimal fuelBillableCost;
            fuelBillableCost = 0.0M;

            foreach (KeyValuePair<int, decimal> fuelTransactionID in fuelTransactionIDs)
            {
                FuelTransaction fuelTransaction = FuelTransaction.Get(fuelTransactionID.Key);
                fuelCost = CalculateFuelUnitCost(partID, fuelTransactionID.Key);
                unitCostDifference = fuelTransaction.Qty * (fuelCost - fuelTransactionID.Value);
                // The old total cost is used only in the reason text.
                oldFuelCost = fuelTransaction.Qty * fuelTransactionID.Value;

                if (fuelTransaction.StatementID == null)
                {
                    fuelTransaction.CalculatedUnitCost = fuelCost;
                    fuelTransaction.Save();
                }
                else
                {
                    if (!String.IsNullOrEmpty(fuelTransaction.FuelMarkupValueDesc) && fuelTransaction.FuelMarkupValueDesc.Equals(StringResources.FuelMarkupValueDescPercentage))
                    {
                        fuelBillableCost = unitCostDifference * (1 + Convert.ToDecimal(fuelTransaction.Markup));
                    }
                    else
                    {
                        fuelBillableCost = unitCostDifference;
                    }

                    if (fuelBillableCost != 0.0M)
                    {
                        adjustmentReason = string.Format(isReceiptDeleted ? StringResources.AdjustmentReasonFuelReceiptDeleted : StringResources.AdjustmentReasonFuelReceiptEdited, fuelTransaction.TransactionID, fuelTransaction.StatementID, fuelTransaction.TransactionNumber, string.Format("{0:0.00000}", oldFuelCost), fuelTransaction.PartNumber);

                        Adjustment adjustment = Adjustment.NewAdjustment();
                        adjustment.Organization = fuelTransaction.AssetOrganization;
                        adjustment.DepartmentID = fuelTransaction.DepartmentID;
                        adjustment.AssetID = fuelTransaction.AssetID;
                        // The adjustment is filed under the no-document entry and the fuel charge
                        // type of the asset's organization.
                        adjustment.AdjustmentDocumentID = IXLATOAdjustmentDocumentInfo.GetInfo(StringResources.NoDocumentAvailable).AdjustmentDocumentID;
                        adjustment.AccountChargeTypeID = BillingInfo.GetInfo(adjustment.Organization, StringResources.FuelAccountingChargeOrganization).AccountChargeTypeID;
                        adjustment.Reason = string.Format("{0} | {1}", adjustmentReason, ReceiveLineItemInfo.GetAccountingAdjustmentReason(referenceID));
                        adjustment.Amount = fuelBillableCost;
                        adjustment.IsBilled = false;
                        adjustment.Save();
                    }
                }
            }
        }
    }
}
