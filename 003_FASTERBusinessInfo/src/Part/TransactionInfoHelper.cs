/*
 * Works out per-unit cost figures for a part from its inventory transaction records: unit cost,
 * shipping, tax and "other charges". Each method looks up one or more TransactionInfo records,
 * divides their total shipping and tax by a quantity to get per-unit values, and adds other
 * charges stored against the transaction or its receipt. The results go back as ref decimals or in
 * a PartCostInfo, with OtherChargeInfo entries for individual charges. The issue methods average
 * these values across several transactions, weighted by the quantity taken from each. The methods
 * are static and share no state, and several of them read the costing-method application setting
 * on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.TableLookup;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Common;

namespace FASTER.BusinessInfo.Part
{
    /// <summary>
    /// CSLA read-only base class, but every member shown is static, so callers use the class
    /// without creating an instance.
    /// </summary>
    [Serializable()]
    public class TransactionInfoHelper : ReadOnlyBase<TransactionInfoHelper>
    {
        /// <summary>
        /// Returns the unit cost and fills the ref outputs with per-unit tax, shipping and other
        /// charges. The costing method's current "in" transaction is used first. If there is none,
        /// the method falls back to the part's last "in" transaction, but only when that
        /// transaction refers to an existing receive line item. When no cost is found it returns 0.
        /// </summary>
        public static decimal GetCurrentPartInfo(int partID, int costingMethod, ref decimal taxCost, ref decimal shippingCost,
             ref decimal otherCharges, ref decimal availableQty)
        {
            try
            {
                TransactionInfo lastInTransactionInfo = TransactionInfo.GetInTransactionInfo(partID, costingMethod);

                if (lastInTransactionInfo != null)
                {
                    // Shipping and tax are divided by this transaction's own Qty before any
                    // receipt override below, so they stay per unit of this transaction. For
                    // example, Shipping 25 with Qty 10 gives 2.5. A Qty of 0 throws
                    // DivideByZeroException, which the DataPortalException handler does not catch.
                    decimal Qty = lastInTransactionInfo.Qty;
                    availableQty = lastInTransactionInfo.QtyLeft;
                    shippingCost = lastInTransactionInfo.Shipping / Qty;
                    taxCost = lastInTransactionInfo.TaxCost / Qty;

                    TransactionInfo receiptTransactionInfo = null;
                    if (lastInTransactionInfo.ReceiptTransactionID.HasValue)
                    {
                        receiptTransactionInfo = TransactionInfo.GetInfo(lastInTransactionInfo.ReceiptTransactionID.Value);
                    }

                    // When the linked receipt is found, its Qty and QtyLeft replace the values
                    // read above. After this point only the other-charge calculation uses the new
                    // Qty.
                    if (receiptTransactionInfo != null)
                    {
                        Qty = receiptTransactionInfo.Qty;
                        availableQty = receiptTransactionInfo.QtyLeft;
                    }

                    // Other charges are read from the receipt transaction when one is referenced,
                    // and otherwise from this transaction itself.
                    if (lastInTransactionInfo.ReceiptTransactionID.HasValue)
                    {
                        otherCharges = TransactionOtherChargeInfoList.GetOtherChargeCost(lastInTransactionInfo.ReceiptTransactionID.Value, Qty);
                    }
                    else
                    {
                        otherCharges = TransactionOtherChargeInfoList.GetOtherChargeCost(lastInTransactionInfo.TransactionID, Qty);
                    }

                    return lastInTransactionInfo.UnitCost;
                }

                // Fallback path. It sets shipping, tax and other charges, but leaves availableQty
                // at the value the caller passed in.
                lastInTransactionInfo = TransactionInfo.GetLastInTransactionInfo(partID);
                if (ReceiveLineItemInfo.IsExist(lastInTransactionInfo.ReferenceID))
                {
                    shippingCost = lastInTransactionInfo.Shipping / lastInTransactionInfo.Qty;
                    taxCost = lastInTransactionInfo.TaxCost / lastInTransactionInfo.Qty;
                    otherCharges = TransactionOtherChargeInfoList.GetOtherChargeCost(lastInTransactionInfo.TransactionID, lastInTransactionInfo.Qty);
                    return lastInTransactionInfo.UnitCost;
                }
            }
            catch (DataPortalException e)
            {
                // An error whose message contains TransactionInfoGet is taken to mean "no
                // transaction" and falls through to return 0. Any other DataPortalException is
                // rethrown with the PartCostGetError message, and the original error is kept as
                // the inner exception.
                if (!e.Message.Contains(ExceptionResources.TransactionInfoGet))
                {
                    throw new DataPortalException(StringResources.PartCostGetError, e);
                }
            }
            // A result of 0 means no cost was found. Any ref output the method did not assign
            // keeps the caller's value.
            return 0;
        }

        /// <summary>
        /// Same lookup as GetCurrentPartInfo, but the available quantity goes into a local and is
        /// discarded.
        /// </summary>
        public static decimal GetCurrentPartCostInfo(int partID, int costingMethod, ref decimal taxCost, ref decimal shippingCost,
             ref decimal otherCharges)
        {
            decimal qty = 0;
            return GetCurrentPartInfo(partID, costingMethod, ref taxCost, ref shippingCost, ref otherCharges, ref qty);
        }

        /// <summary>
        /// Builds a PartCostInfo from the first "in" transaction for the configured costing method.
        /// If there is none, it uses the part's last "in" transaction when that transaction is tied
        /// to a receive line item. If neither applies, the object comes back with all values at
        /// zero.
        /// </summary>
        public static PartCostInfo GetCurrentPartCostInfo(int partID)
        {
            
            PartCostInfo info = new PartCostInfo();
            // The stored setting is converted to an int and cast to CostingMethodType. C# allows
            // this cast even for a number that has no named enum member.
            CostingMethodType costingMethodTypeSetting = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

            TransactionInfoList transactionInfoList = TransactionInfoList.GetInTransactionInfoList(partID, costingMethodTypeSetting);
            // Only element [0] is read. The order in which GetInTransactionInfoList returns
            // records decides which transaction sets the cost. Exceptions on this branch are not
            // caught here.
            if (transactionInfoList != null && transactionInfoList.Count > 0)
            {
                info.UnitCost = transactionInfoList[0].UnitCost;
                info.ShippingCost = transactionInfoList[0].Shipping / transactionInfoList[0].Qty;
                info.TaxCost = transactionInfoList[0].TaxCost / transactionInfoList[0].Qty;


                TransactionOtherChargeInfoList transactionOtherChargeInfoList = null;

                // On a nullable int this comparison checks HasValue. Charges are read from the
                // receipt when there is one, and otherwise from the transaction itself.
                if (transactionInfoList[0].ReceiptTransactionID != null)
                {
                    transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionInfoList[0].ReceiptTransactionID.Value);
                }
                else
                {
                    transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionInfoList[0].TransactionID);
                }
                if (transactionOtherChargeInfoList != null)
                {
                    // Each charge adds its unit cost plus its tax spread over the charge's own
                    // Qty. For example, UnitCost 1.50, TaxCost 3 and Qty 10 add 1.80.
                    foreach (TransactionOtherChargeInfo dr in transactionOtherChargeInfoList)
                    {
                        info.OtherChargeCost = info.OtherChargeCost + dr.UnitCost + dr.TaxCost / dr.Qty;
                    }
                }
            }
            else
            {
                // Only this fallback branch filters "not found" errors. A TransactionInfoGet error
                // here leaves the object at its defaults.
                try
                {
                    TransactionInfo transactionInfo = TransactionInfo.GetLastInTransactionInfo(partID);

                    if (ReceiveLineItemInfo.IsExist(transactionInfo.ReferenceID))
                    {
                        info.UnitCost = transactionInfo.UnitCost;
                        // In this fallback, shipping and tax are also divided by Qty to give per-unit values.
                        info.ShippingCost = transactionInfo.Shipping / transactionInfo.Qty;
                        info.TaxCost = transactionInfo.TaxCost / transactionInfo.Qty;
                        int transactionID = transactionInfo.TransactionID;
                        // For Receive-type transactions the charges are read from the linked
                        // receipt transaction. Reading .Value requires ReceiptTransactionID to be
                        // set, or InvalidOperationException is thrown.
                        if (transactionInfo.InventoryTransactionTypeID == (int)InventoryTransactionType.Receive)
                        {
                            transactionID = transactionInfo.ReceiptTransactionID.Value;
                        }
                        TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionID);
                        if (transactionOtherChargeInfoList != null)
                        {
                            foreach (TransactionOtherChargeInfo dr in transactionOtherChargeInfoList)
                            {
                                info.OtherChargeCost = info.OtherChargeCost + dr.UnitCost + dr.TaxCost / dr.Qty;
                            }
                        }
                    }
                }
                catch (DataPortalException e)
                {
                    if (!e.Message.Contains(ExceptionResources.TransactionInfoGet))
                    {
                        throw new DataPortalException(StringResources.PartCostGetError, e);
                    }
                }
            }
            return info;
        }

        /// <summary>
        /// Reports the cost of the last purchase-order receipt of the part, with vendor and
        /// itemised other charges taken from the receive line when one exists. If no such receipt
        /// is found, it falls back to the current average-costing "in" transaction.
        /// </summary>
        public static PartCostInfo GetLastReceivedPartCostInfo(int partID)
        {
            PartCostInfo partCostInfo = new PartCostInfo();
            TransactionInfo tranInfo = null;

            try
            {
                // The costing method is fixed to AverageCosting and the transaction type to
                // PurchaseOrderReceive, whatever the application setting says.
                tranInfo = TransactionInfo.GetReceiveInTransactionInfo(partID,
                                                                           CostingMethodType.AverageCosting,
                                                                           (int)InventoryTransactionType.PurchaseOrderReceive);
            }
            catch (DataPortalException iEX)
            {
                // A swallowed TransactionInfoGet error leaves tranInfo null, so control goes to
                // the fallback branch below.
                if (!iEX.Message.Contains(ExceptionResources.TransactionInfoGet))
                {
                    throw new DataPortalException(StringResources.PartCostGetError, iEX, null);
                }
            }
            if (tranInfo != null)
            {
                if (ReceiveLineItemInfo.IsExist(tranInfo.ReferenceID))
                {
                    // The receive line, not the transaction, supplies the vendor, unit price,
                    // shipping and tax on this path.
                    ReceiveLineItemInfo receiveLineItemInfo = ReceiveLineItemInfo.GetInfo(tranInfo.ReferenceID);
                    partCostInfo.VendorID = receiveLineItemInfo.VendorID;
                    partCostInfo.UnitCost = receiveLineItemInfo.UnitPrice;
                    // For example, Shipping 10 over ReceiveQty 3 gives 3.333. Math.Round without a
                    // mode rounds a midpoint to the even digit.
                    partCostInfo.ShippingCost = Math.Round((receiveLineItemInfo.Shipping / receiveLineItemInfo.ReceiveQty), 3);
                    // The line's tax amount (AppliedTaxRate is read from the TaxCost column) is
                    // spread over the received quantity and rounded to 3 decimals.
                    partCostInfo.TaxCost = Math.Round((receiveLineItemInfo.AppliedTaxRate / receiveLineItemInfo.ReceiveQty), 3);
                    partCostInfo.OtherChargeCost = 0;

                    // The part's UnitMultiplier is copied to the result and scales each other
                    // charge's unit cost. The UnitPrice from the receive line is used as it is.
                    var part = PartInfo.Get(partID);
                    partCostInfo.UnitMultiplier = part.UnitMultiplier;

                    TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(tranInfo.TransactionID);
                    if (transactionOtherChargeInfoList != null)
                    {
                        TLOtherChargeType otherChargeType = null;
                        foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                        {
                            otherChargeType = TLOtherChargeType.Get(transactionOtherChargeInfo.OtherChargeTypeID);
                            // Each charge is both listed on its own and added to OtherChargeCost.
                            // Its tax is spread over the receive line's ReceiveQty.
                            partCostInfo.OtherChargeInfoList.Add(new OtherChargeInfo(otherChargeType.OtherChargeType, 
                                       otherChargeType.IsCoreDeposit, 
                                       transactionOtherChargeInfo.UnitCost * part.UnitMultiplier,
                                       transactionOtherChargeInfo.TaxCost / receiveLineItemInfo.ReceiveQty,
                                       transactionOtherChargeInfo.OtherChargeTypeID,
                                       transactionOtherChargeInfo.Qty
                                ));
                            // For example, UnitCost 2, multiplier 4, TaxCost 6 and ReceiveQty 3
                            // add 8 + 2 = 10.
                            partCostInfo.OtherChargeCost = partCostInfo.OtherChargeCost +
                                transactionOtherChargeInfo.UnitCost * part.UnitMultiplier +
                                transactionOtherChargeInfo.TaxCost / receiveLineItemInfo.ReceiveQty;
                            // These two fields are overwritten on every pass, so after the loop
                            // they hold the last charge's values.
                            partCostInfo.Qty = transactionOtherChargeInfo.Qty;
                            partCostInfo.OtherChargeTypeID = transactionOtherChargeInfo.OtherChargeTypeID;
                        }
                    }
                }
                else
                {
                    // With no receive line, the cost comes from the transaction itself, unrounded,
                    // with no vendor and no other charges.
                    partCostInfo.UnitCost = tranInfo.UnitCost;
                    partCostInfo.TaxCost = tranInfo.TaxCost / tranInfo.Qty;
                    partCostInfo.ShippingCost = tranInfo.Shipping / tranInfo.Qty;
                }
            }
            else
            {
                try
                {
                    // Fallback when no purchase-order receipt was found. Shipping and tax are
                    // rounded to 3 decimals, and other charges stay at 0.
                    tranInfo = TransactionInfo.GetInTransactionInfo(partID, Convert.ToInt32(CostingMethodType.AverageCosting));
                    if (tranInfo != null)
                    {
                        partCostInfo.UnitCost = tranInfo.UnitCost;
                        partCostInfo.ShippingCost = Math.Round((tranInfo.Shipping / tranInfo.Qty), 3);
                        partCostInfo.TaxCost = Math.Round((tranInfo.TaxCost / tranInfo.Qty), 3);
                    }
                }
                catch (DataPortalException iEX)
                {
                    if (!iEX.Message.Contains(ExceptionResources.TransactionInfoGet))
                    {
                        throw new DataPortalException(StringResources.PartCostGetError, iEX, null);
                    }
                }
            }
            return partCostInfo;
        }

        /// <summary>
        /// Like the single-argument overload, but for any receive transaction type. Unit cost,
        /// shipping, tax and other charges are all scaled by the part's UnitMultiplier. Vendor,
        /// Qty, OtherChargeTypeID and UnitMultiplier are left at 0 on the result.
        /// </summary>
        public static PartCostInfo GetLastReceivedPartCostInfo(int partID, InventoryTransactionType inventoryTransactionType)
        {
            PartCostInfo partCostInfo = new PartCostInfo();
            TransactionInfo tranInfo = null;

            try
            {
                tranInfo = TransactionInfo.GetReceiveInTransactionInfo(partID,
                                                                           CostingMethodType.AverageCosting,
                                                                           (int)inventoryTransactionType);
                // PartInfo.Get sits inside the try block, so its DataPortalException goes through
                // the same message filter.
                var part = PartInfo.Get(partID);
                if (tranInfo != null)
                {
                    partCostInfo.UnitCost = tranInfo.UnitCost * part.UnitMultiplier;
                    // Multiplying happens before rounding. For example, Shipping 12, Qty 4 and
                    // multiplier 2 give 6.000.
                    partCostInfo.ShippingCost = Math.Round((tranInfo.Shipping / tranInfo.Qty * part.UnitMultiplier), 3);
                    partCostInfo.TaxCost = Math.Round((tranInfo.TaxCost / tranInfo.Qty * part.UnitMultiplier), 3);

                    TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(tranInfo.TransactionID);
                    if (transactionOtherChargeInfoList != null)
                    {
                        TLOtherChargeType otherChargeType = null;
                        foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                        {
                            otherChargeType = TLOtherChargeType.Get(transactionOtherChargeInfo.OtherChargeTypeID);
                            // In this overload a charge's tax is divided by the transaction's Qty,
                            // not a receive line's quantity, and then scaled by the multiplier.
                            partCostInfo.OtherChargeInfoList.Add(new OtherChargeInfo(otherChargeType.OtherChargeType,
                                        otherChargeType.IsCoreDeposit,
                                        transactionOtherChargeInfo.UnitCost * part.UnitMultiplier,
                                        transactionOtherChargeInfo.TaxCost / tranInfo.Qty * part.UnitMultiplier,
                                        transactionOtherChargeInfo.OtherChargeTypeID,
                                        transactionOtherChargeInfo.Qty
                                        ));
                            partCostInfo.OtherChargeCost = partCostInfo.OtherChargeCost +
                                transactionOtherChargeInfo.UnitCost * part.UnitMultiplier +
                                transactionOtherChargeInfo.TaxCost / tranInfo.Qty * part.UnitMultiplier;
                        }
                    }
                }
            }
            catch (DataPortalException iEX)
            {
                if (!iEX.Message.Contains(ExceptionResources.TransactionInfoGet))
                {
                    throw new DataPortalException(StringResources.PartCostGetError, iEX, null);
                }
            }
            return partCostInfo;
        }

        /// <summary>
        /// Returns the unit cost and the rounded per-unit tax and shipping of the part's last "in"
        /// transaction. If none is found, it returns zeros.
        /// </summary>
        public static PartCostInfo GetLastPartCostInfo(int partID)
        {
            PartCostInfo partCostInfo = new PartCostInfo();
            TransactionInfo tranInfo = null;

            try
            {
                tranInfo = TransactionInfo.GetLastInTransactionInfo(partID, false);

                if (tranInfo != null)
                {
                    partCostInfo.UnitCost = tranInfo.UnitCost;
                    // A Qty of zero or less is treated as 1, so the full amount is returned rather
                    // than dividing by zero. For example, TaxCost 5 with Qty 0 gives 5.000.
                    partCostInfo.TaxCost = Math.Round((tranInfo.TaxCost / (tranInfo.Qty > 0 ? tranInfo.Qty : 1)), 3);
                    partCostInfo.ShippingCost = Math.Round((tranInfo.Shipping / (tranInfo.Qty > 0 ? tranInfo.Qty : 1)), 3);
                }
            }
            catch (DataPortalException iEX)
            {
                if (!iEX.Message.Contains(ExceptionResources.TransactionInfoGet))
                {
                    throw new DataPortalException(StringResources.PartCostGetError, iEX, null);
                }
            }
            return partCostInfo;
        }

        /// <summary>
        /// Prices an issue of qty units by drawing from the part's "in" transactions in list order,
        /// each up to its QtyLeft. The result is the quantity-weighted average of unit cost,
        /// shipping, tax and other charges. For an adjustment return, returned stock-issue
        /// transactions are added after the "in" transactions.
        /// </summary>
        public static PartCostInfo GetIssueItemCostInfo(int partID, decimal qty, bool isAdjustmentReturn, int? referenceID)
        {
            decimal totalValue = 0;
            decimal totalShippingValue = 0;
            decimal totalTaxValue = 0;
            decimal totalOHValue = 0;
            decimal totalQty = 0;

            PartCostInfo partCostInfo = new PartCostInfo();
            try
            {
                CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                // The order of this list is the order in which transactions are drawn from.
                List<TransactionInfo> transactionInfoList = TransactionInfoList.GetInTransactionInfoList(partID, costingMethodType).ToList();
                
                //Added to get old returned stock cost if user returns stock more than 1 time
                if (isAdjustmentReturn)
                {
                    // When referenceID is null, the lifted comparison is false, so no returned
                    // issues are added.
                    if (referenceID > 0)
                    {
                        List<TransactionInfo> tempList = TransactionInfoList.GetInfoList(partID, referenceID.Value, (int)InventoryTransactionType.StockIssue, (int)TransactionReversalType.Returned).OrderBy(trans => trans.TransactionID).ToList();
                        if (!Object.Equals(tempList, null))
                        {
                            // The returned issues are sorted by TransactionID ascending, and this
                            // loop appends them newest first.
                            for (int i = tempList.Count - 1; i >= 0; i--)
                            {
                                transactionInfoList.Add(tempList[i]);
                            }
                        }
                    }
                }

                // For example, an issue of 15 against QtyLeft 10 at 2.00 and QtyLeft 8 at 3.00
                // takes 10 then 5. Value is 20 + 15 = 35, so the unit cost is 35 / 15 ≈ 2.333.
                foreach (TransactionInfo transactionInfo in transactionInfoList)
                {

                    decimal qtyIssued = 0;
                    if (transactionInfo.QtyLeft >= qty)
                    {
                        qtyIssued = qty;
                        qty = 0;
                    }
                    else
                    {
                        qtyIssued = transactionInfo.QtyLeft;
                        qty = qty - transactionInfo.QtyLeft;
                    }

                    totalQty += qtyIssued;
                    totalValue += qtyIssued * transactionInfo.UnitCost;
                    // Shipping and tax are charged in proportion to the share of the transaction's
                    // original Qty that is being issued.
                    totalShippingValue += (qtyIssued * transactionInfo.Shipping / transactionInfo.Qty);
                    totalTaxValue += (qtyIssued * transactionInfo.TaxCost / transactionInfo.Qty);

                    int transactionID = transactionInfo.ReceiptTransactionID ?? transactionInfo.TransactionID;

                    TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionID);
                    foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                    {
                        // Each charge's per-unit cost plus its per-unit tax is multiplied by the
                        // quantity drawn from this transaction.
                        totalOHValue += (qtyIssued * (transactionOtherChargeInfo.UnitCost + transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty));
                    }

                    // The loop stops once the issue is filled. If the transactions run out first,
                    // the average covers only the quantity actually found.
                    if (qty == 0)
                    {
                        break;
                    }
                }

                // When nothing was drawn (no transactions, or qty was 0), every cost stays 0.
                if (totalQty > 0)
                {
                    partCostInfo.UnitCost = totalValue / totalQty;
                    partCostInfo.ShippingCost = totalShippingValue / totalQty;
                    partCostInfo.TaxCost = totalTaxValue / totalQty;
                    partCostInfo.OtherChargeCost = totalOHValue / totalQty;
                }

            }
            catch (DataPortalException iEX)
            {
                // Unlike the lookup methods, every DataPortalException is wrapped here, with no
                // message filter.
                throw new DataPortalException(string.Format(StringResources.PerpetualException), iEX, null);
            }

            return partCostInfo;

        }

        /// <summary>
        /// Prices the quantity that stays issued after returnQty units come back from the stock
        /// issues for referenceID. The returned quantity is removed from the newest issues first,
        /// and the remainder is averaged by quantity.
        /// </summary>
        public static PartCostInfo GetIssueReturnFuelItemCostInfo(int partID, decimal returnQty, int referenceID)
        {
            decimal totalValue = 0;
            decimal totalShippingValue = 0;
            decimal totalTaxValue = 0;
            decimal totalOHValue = 0;
            decimal totalQty = 0;

            PartCostInfo partCostInfo = new PartCostInfo();
            try
            {
                List<TransactionInfo> transactionInfoList = TransactionInfoList.GetInfoList(partID, referenceID, (int)InventoryTransactionType.StockIssue).OrderBy(trans => trans.TransactionID).ToList();

                if (!Object.Equals(transactionInfoList, null) && transactionInfoList.Count > 0)
                {
                    // For example, take an older issue with QtyLeft 10 at 2 and a newer one with
                    // QtyLeft 4 at 3, and a return of 6. The newer issue is fully returned,
                    // leaving 2. The older one keeps 8, so the unit cost is 2.00.
                    for (int i = transactionInfoList.Count - 1; i >= 0; i--)
                    {
                        decimal qtyIssued = transactionInfoList[i].QtyLeft;

                        // Once returnQty reaches 0, each older issue passes this test with its
                        // full QtyLeft counted as still issued.
                        if (transactionInfoList[i].QtyLeft >= returnQty)
                        {
                            qtyIssued = transactionInfoList[i].QtyLeft - returnQty;
                            returnQty = 0;
                        }
                        else
                        {
                            qtyIssued = 0;
                            returnQty -= transactionInfoList[i].QtyLeft;
                        }

                        // Issues that are fully returned add nothing to the totals.
                        if (qtyIssued > 0)
                        {
                            totalQty += qtyIssued;
                            totalValue += (qtyIssued * transactionInfoList[i].UnitCost);
                            totalShippingValue += (qtyIssued * transactionInfoList[i].Shipping / transactionInfoList[i].Qty);
                            totalTaxValue += (qtyIssued * transactionInfoList[i].TaxCost / transactionInfoList[i].Qty);

                            int transactionID = transactionInfoList[i].ReceiptTransactionID.HasValue ? transactionInfoList[i].ReceiptTransactionID.Value : transactionInfoList[i].TransactionID;

                            TransactionOtherChargeInfoList transactionOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(transactionID);
                            foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in transactionOtherChargeInfoList)
                            {
                                totalOHValue += (qtyIssued * (transactionOtherChargeInfo.UnitCost + transactionOtherChargeInfo.TaxCost / transactionOtherChargeInfo.Qty));
                            }
                        }

                    }
                    if (totalQty > 0)
                    {
                        partCostInfo.UnitCost = totalValue / totalQty;
                        partCostInfo.ShippingCost = totalShippingValue / totalQty;
                        partCostInfo.TaxCost = totalTaxValue / totalQty;
                        partCostInfo.OtherChargeCost = totalOHValue / totalQty;
                    }
                }
            }
            catch (DataPortalException iEX)
            {
                throw new DataPortalException(string.Format(StringResources.PerpetualException), iEX, null);
            }

            return partCostInfo;

        }

        /// <summary>
        /// Prices a stock return against issue referenceID. What it does depends on the configured
        /// costing method. Under Average it blends the last moving-average StockReturn transaction
        /// with the returned issue. Under PerpetualAverageCosting it uses the layer-drawing
        /// overload. Under any other method it returns zeros, and issueQty is only used on that
        /// delegating path.
        /// </summary>
        public static PartCostInfo GetIssueItemCostInfo(int partID, decimal issueQty, int referenceID)
        {
            PartCostInfo partCostInfo = new PartCostInfo();
            try
            {
                CostingMethodType costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                if (costingMethodType.Equals(CostingMethodType.Average))
                {
                    decimal totalValue = 0;
                    decimal totalShippingValue = 0;
                    decimal totalTaxValue = 0;
                    decimal totalQty = 0;
                    decimal totalOHValue = 0;
                    decimal totalOtherChargeTaxValue = 0;
                    List<int> transOtherChargeIDList = new List<int>();

                    // Returns the latest moving-average transaction for the part of type
                    // StockReturn. If it is null, the blend is skipped and zeros are returned.
                    TransactionInfo lastTransInfo = TransactionInfo.GetLastMovingAverageTransactionInfo(partID, (int)InventoryTransactionType.StockReturn);
                    TransactionInfoList issueInfoList = TransactionInfoList.GetInfoList(partID, referenceID, (int)InventoryTransactionType.StockIssue, (int)TransactionReversalType.Returned);

                    if (!Object.Equals(lastTransInfo, null) && !Object.Equals(issueInfoList, null) && issueInfoList.Count > 0)
                    {
                        // Only element [0] of the issue list is used. An empty list skips this
                        // block.
                        totalQty = lastTransInfo.QtyLeft + issueInfoList[0].QtyLeft;
                        // The blend is weighted by QtyLeft. For example, QtyLeft 6 at 4 and
                        // QtyLeft 2 at 8 give a total of 8 with value 40, so the unit cost is 5.
                        totalValue = lastTransInfo.UnitCost * lastTransInfo.QtyLeft + issueInfoList[0].UnitCost * issueInfoList[0].QtyLeft;
                        totalShippingValue = ((lastTransInfo.Shipping / lastTransInfo.Qty) * lastTransInfo.QtyLeft) + ((issueInfoList[0].Shipping / issueInfoList[0].Qty) * issueInfoList[0].QtyLeft);
                        totalTaxValue = ((lastTransInfo.TaxCost / lastTransInfo.Qty) * lastTransInfo.QtyLeft) + ((issueInfoList[0].TaxCost / issueInfoList[0].Qty) * issueInfoList[0].QtyLeft);

                        // The issue's charges are read from its receipt transaction when there is
                        // one.
                        int idB = issueInfoList[0].ReceiptTransactionID??issueInfoList[0].TransactionID;
                        TransactionOtherChargeInfoList lastTransOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(lastTransInfo.TransactionID);
                        TransactionOtherChargeInfoList issueOtherChargeInfoList = TransactionOtherChargeInfoList.GetInfoList(idB);

                        foreach (TransactionOtherChargeInfo otherChargeList in lastTransOtherChargeInfoList)
                        {
                            // Charges are paired by OtherChargeTypeID. FirstOrDefault takes only
                            // the first issue charge of a type, and any others of that type are
                            // handled by the second loop.
                            TransactionOtherChargeInfo receiveOtherChargeInfo = issueOtherChargeInfoList.FirstOrDefault(oc => oc.OtherChargeTypeID == otherChargeList.OtherChargeTypeID);
                            if (!Object.Equals(receiveOtherChargeInfo, null))
                            {
                                // The unit-cost part is divided by totalQty as it is added, while
                                // charge tax is kept as a total and divided at the end.
                                totalOHValue += ((otherChargeList.UnitCost * lastTransInfo.QtyLeft) + (receiveOtherChargeInfo.UnitCost * issueInfoList[0].QtyLeft)) / totalQty;
                                totalOtherChargeTaxValue += ((otherChargeList.TaxCost / otherChargeList.Qty) * lastTransInfo.QtyLeft) + ((receiveOtherChargeInfo.TaxCost / receiveOtherChargeInfo.Qty) * issueInfoList[0].QtyLeft);
                                transOtherChargeIDList.Add(receiveOtherChargeInfo.TransactionOtherChargeID);
                            }
                            else
                            {
                                // A charge that exists only on the last transaction is weighted by
                                // that transaction's QtyLeft alone. Its tax is divided by the
                                // transaction's Qty, not the charge's.
                                totalOHValue += otherChargeList.UnitCost * lastTransInfo.QtyLeft / totalQty;
                                totalOtherChargeTaxValue += ((otherChargeList.TaxCost / lastTransInfo.Qty) * lastTransInfo.QtyLeft);
                            }
                        }
                        
                        // Adds the issue-side charges that were not paired above, using the IDs
                        // collected in transOtherChargeIDList.
                        foreach (TransactionOtherChargeInfo transactionOtherChargeInfo in issueOtherChargeInfoList)
                        {
                            if (!transOtherChargeIDList.Contains(transactionOtherChargeInfo.TransactionOtherChargeID))
                            {
                                totalOHValue += transactionOtherChargeInfo.UnitCost * issueInfoList[0].QtyLeft / totalQty;
                                totalOtherChargeTaxValue += (((transactionOtherChargeInfo.TaxCost / issueInfoList[0].Qty) * issueInfoList[0].QtyLeft));
                            }
                        }
                    }

                    if (totalQty > 0)
                    {
                        partCostInfo.UnitCost = totalValue / totalQty;
                        partCostInfo.ShippingCost = totalShippingValue / totalQty;
                        partCostInfo.TaxCost = totalTaxValue / totalQty;
                        // totalOHValue is already per unit, so only the collected charge tax is
                        // divided here.
                        partCostInfo.OtherChargeCost = totalOHValue + (totalOtherChargeTaxValue / totalQty);
                    }
                }
                else if (costingMethodType.Equals(CostingMethodType.PerpetualAverageCosting))
                {
                    // Passes issueQty as the quantity and true for an adjustment return, so
                    // returned issues for referenceID are drawn from after the "in" transactions.
                    partCostInfo = GetIssueItemCostInfo(partID, issueQty, true, referenceID);
                }
            }
            catch (DataPortalException iEX)
            {
                throw new DataPortalException(string.Format(StringResources.PerpetualException), iEX, null);
            }

            return partCostInfo;
        }

    }

    /// <summary>
    /// Serializable container for the cost figures built by the helper. Fields default to 0, which
    /// the helper returns when no cost is found.
    /// </summary>
    [Serializable()]
    public class PartCostInfo
    {
        private decimal _unitCost = 0;
        private decimal _shippingCost = 0;
        private decimal _taxCost = 0;
        private int _vendorID = 0;
        private decimal _otherChargeCost = 0;
        private int _otherChargeTypeID = 0;
        private decimal _qty = 0;
        private int _unitMultiplier = 0;

        public decimal UnitCost
        {
            get { return _unitCost; }
            set { _unitCost = value; }
        }

        public decimal ShippingCost
        {
            get { return _shippingCost; }
            set { _shippingCost = value; }
        }

        public decimal TaxCost
        {
            get { return _taxCost; }
            set { _taxCost = value; }
        }

        public int VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }

        public decimal OtherChargeCost
        {
            get { return _otherChargeCost; }
            set { _otherChargeCost = value; }
        }

        /// <summary>
        /// Starts as an empty list, so the helper can Add charges without a null check. The setter
        /// can replace it, including with null.
        /// </summary>
        private List<OtherChargeInfo> _otherChargeInfoList = new List<OtherChargeInfo>();
        public List<OtherChargeInfo> OtherChargeInfoList
        {
            get { return _otherChargeInfoList; }
            set { _otherChargeInfoList = value; }
        }

        public int OtherChargeTypeID
        {
            get { return _otherChargeTypeID; }
            set { _otherChargeTypeID = value; }
        }

        public decimal Qty
        {
            get { return _qty; }
            set { _qty = value; }
        }

        /// <summary>
        /// In the shown code this is set only by the single-argument GetLastReceivedPartCostInfo.
        /// </summary>
        public int UnitMultiplier
        {
            get { return _unitMultiplier; }
            set { _unitMultiplier = value; }
        }
    }

    /// <summary>
    /// Serializable record of one other charge: its type name, core-deposit flag, per-unit cost and
    /// tax, type ID and quantity.
    /// </summary>
    [Serializable()]
    public class OtherChargeInfo
    {
        private string _type;
        private bool _isCoreDeposit;
        private decimal _unitCost;
        private decimal _taxCost;
        private int _otherChargeTypeID;
        private decimal _qty;

        public string Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public bool IsCoreDeposit
        {
            get { return _isCoreDeposit; }
            set { _isCoreDeposit = value; }
        }

        public decimal UnitCost
        {
            get { return _unitCost; }
            set { _unitCost = value; }
        }

        public decimal TaxCost
        {
            get { return _taxCost; }
            set { _taxCost = value; }
        }

        public int OtherChargeTypeID
        {
            get { return _otherChargeTypeID; }
            set { _otherChargeTypeID = value; }
        }

        public decimal Qty
        {
            get { return _qty; }
            set { _qty = value; }
        }

        /// <summary>
        /// This constructor leaves OtherChargeTypeID and Qty at 0.
        /// </summary>
        public OtherChargeInfo(string type, bool isCoreDeposit, decimal unitCost, decimal taxCost)
        {
            _type = type;
            _isCoreDeposit = isCoreDeposit;
            _unitCost = unitCost;
            _taxCost = taxCost;
        }

        /// <summary>
        /// Used by the helper, which passes the charge's unit cost and tax already scaled as each
        /// caller requires.
        /// </summary>
        public OtherChargeInfo(string type, bool isCoreDeposit, decimal unitCost, decimal taxCost, int otherChargeTypeID, decimal qty)
        {
            _type = type;
            _isCoreDeposit = isCoreDeposit;
            _unitCost = unitCost;
            _taxCost = taxCost;
            _qty= qty;
            _otherChargeTypeID = otherChargeTypeID;
        }
    }
   
}
