/*
 * Runs multi-step business saves and cost calculations for parts, credits, meters, adjustments,
 * other costs and settings. Most public static methods wrap their arguments in a nested CSLA
 * command and pass it to DataPortal.Execute. The command's DataPortal_Execute does the work,
 * usually inside a TransactionScope declared by the Transactional attribute, and the wrapper reads
 * back a result such as Result, PartsIssue or TransactionList. Several commands call the outer
 * class's private helpers or other public wrappers, so those nested saves and data portal calls
 * happen while the command's transaction is open. A few methods compute values directly, and some
 * commands call stored procedures through the multi-tenant connection manager.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Csla;

using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Application.Security;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Accounting;
using FASTER.Business.Asset;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using FASTER.Business.Parts;
using FASTER.Business.Parts.VendorReturn;
using FASTER.Business.Vendor;
using FASTER.Business.Reports;
using FASTER.BusinessInfo.Accounting;
using FASTER.BusinessInfo.Parts;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using System.Transactions;
using System.Data.Common;

namespace FASTER.Business.Helper
{
    /// <summary>
    /// DataPortal Calls with switch case which acts like a stored procedures
    /// </summary>
    [Serializable]
    public class BusinessHelper : BusinessBase<BusinessHelper>
    {
        /// <summary>
        /// Creates one Billing row for the organization per billing type in the given list, all
        /// using defaultAccountChargeTypeID, and saves them as one list inside a transaction; a
        /// null list saves nothing.
        /// </summary>
        public static void AddOrganizationAndBillingType(IXLATOAccountBillingTypeInfoList ixlatoAccountBillingTypeInfoList, int defaultAccountChargeTypeID, string organization)
        {
            DataPortal.Execute(new AddOrganizationAndBillingTypeCommand(ixlatoAccountBillingTypeInfoList, defaultAccountChargeTypeID, organization));
        }

        /// <summary>
        /// Creates and saves a single Billing row that pairs the organization with one billing type
        /// and the default account charge type, in its own transactional command.
        /// </summary>
        public static void AddOrganizationAndBillingType(int defaultAccountChargeTypeID, string organization, string billingType)
        {
            DataPortal.Execute(new AddOrganizationAndBillingTypeListCommand(defaultAccountChargeTypeID, organization, billingType));
        }

        /// <summary>
        /// Writes the meter replacement readings and then saves the labor in one transactional
        /// command, returning the LaborID of the saved labor. The labor supplies the technician,
        /// repair and transaction date for the readings, and because newReading is not nullable
        /// here a new-meter reading is always written.
        /// </summary>
        public static int AddMeterReplacementReadingWithLaborTransaction(Labor labor, int meterID, int newReading, int oldReading, int originalOldReading)
        {
            return DataPortal.Execute(new AddMeterReplacementReadingWithLaborTransactionCommand(labor, meterID, newReading, oldReading, originalOldReading)).Result;
        }

        /// <summary>
        /// Sublet counterpart of the labor variant: writes the replacement readings dated by the
        /// sublet's ReturnDate with no technician, saves the optional adjustment when it is not
        /// null, then saves the sublet and returns its SubletID. A null newReading writes no
        /// new-meter reading and shifts no cycles.
        /// </summary>
        public static int AddMeterReplacementReadingWithSubletTransaction(Sublet sublet, int meterID, int? newReading, int oldReading, int originalOldReading, Adjustment adjustment = null)
        {
            return DataPortal.Execute(new AddMeterReplacementReadingWithSubletTransactionCommand(sublet, meterID, newReading, oldReading, originalOldReading, adjustment)).Result;
        }

        /// <summary>
        /// Records the readings around a meter replacement: a closing reading for the old meter
        /// when oldReading exceeds originalOldReading, and a new-meter reading with its offset,
        /// which also moves PM and SA meter-cycle due points. enableDeadlockRetry is copied onto
        /// every transaction and cycle it saves. The labor and sublet commands call this from
        /// inside their own DataPortal_Execute.
        /// </summary>
        public static void AddMeterReadingBeforeMeterReplacement(int meterID, int? technicianID, int repairID, int? newReading, int oldReading, int originalOldReading, DateTime? transactionDate, bool enableDeadlockRetry = true)
        {
            DataPortal.Execute(new AddMeterReadingBeforeMeterReplacementCommand(meterID, technicianID, repairID, newReading, oldReading, originalOldReading, transactionDate, enableDeadlockRetry));
        }

        /// <summary>
        /// Saves the credit and, when it receives a non-zero CreditID, links the return record
        /// named by returnType and sourceRecordID to the credit and its invoice; Core and Warranty
        /// credits also get an unbilled adjustment against documentID.
        /// </summary>
        public static void AddItemToCredit(Credit credit, string returnType, int sourceRecordID, int documentID)
        {
            DataPortal.Execute(new AddItemToCreditCommand(credit, returnType, sourceRecordID, documentID));
        }

        /// <summary>
        /// Resaves an existing credit; for Core it rewrites the part issue's history cost and the
        /// adjustment amount, for Warranty only the adjustment amount, and for any other return
        /// type nothing beyond the save.
        /// </summary>
        public static void UpdateItemToCredit(Credit credit, string returnType, int sourceRecordID)
        {
            DataPortal.Execute(new UpdateItemToCreditCommand(credit, returnType, sourceRecordID));
        }

        /// <summary>
        /// Removes a credit and unlinks its return record. For Core and Warranty, an adjustment
        /// already placed on a statement stops the whole operation, leaving the credit and the
        /// return record unchanged.
        /// </summary>
        public static void DeleteItemFromCredit(int creditID, string returnType, int sourceRecordID)
        {
            DataPortal.Execute(new DeleteItemFromCreditCommand(creditID, returnType, sourceRecordID));
        }
        /// <summary>
        /// Pushes an invoice's credit totals onto the purchase order accounts, or onto credit card
        /// accounts and their budgets, and marks the invoice partially received when anything was
        /// updated.
        /// </summary>
        public static void UpdatePurchaseOrderAccountOrBudget(InvoiceInfo invoiceInfo)
        {
            DataPortal.Execute(new UpdatePurchaseOrderAccountOrBudgetCommand(invoiceInfo));
        }
        /// <summary>
        /// Deletes the adjustment loaded by passing creditID to Adjustment.Get and returns true,
        /// unless it already has a StatementID; then nothing changes and false tells
        /// DeleteItemFromCreditCommand to stop before unlinking or deleting the credit.
        /// </summary>
        private static bool DeleteAdjustment(int creditID)
        {
            var adjustment = Adjustment.Get(creditID);
            if (adjustment.StatementID != null)
            {
                return false;
            }
            adjustment.Delete();
            adjustment.Save();
            return true;
        }

        /// <summary>
        /// Saves the credit's adjustment only when its Amount differs from actualCredit, so an
        /// unchanged credit (for example 25.00 against an adjustment of 25.00) causes no save.
        /// </summary>
        private static void UpdateAdjustment(int creditID, decimal actualCredit)
        {
            var adjustment = Adjustment.Get(creditID);
            if (!adjustment.Amount.Equals(actualCredit))
            {
                adjustment.Amount = actualCredit;
                adjustment.Save();
            }
        }

        /// <summary>
        /// Builds and saves the unbilled adjustment for a new Core or Warranty credit. The document
        /// is treated as a work order when one exists with that ID, otherwise as a direct charge,
        /// and the organization found there picks the account charge type through the literal
        /// billing types WPARTS or IPARTS.
        /// </summary>
        private static void AddAdjustment(int creditID, int documentID, string returnType, decimal actualCredit)
        {
            var adjustment = Adjustment.NewAdjustment();
            
            // Work orders supply organization, department and asset, and the adjustment uses the
            // Work Order adjustment document.
            if (WorkOrderInfo.WorkorderIsExists(documentID))
            {
                var workOrderInfo = WorkOrderInfo.GetInfo(documentID);
                adjustment.Organization = workOrderInfo.AssetOrganization;
                adjustment.DepartmentID = workOrderInfo.DepartmentID;
                adjustment.AssetID = workOrderInfo.AssetID;
                adjustment.AccountChargeTypeID = BillingInfo.GetInfo(adjustment.Organization, "WPARTS").AccountChargeTypeID;
                adjustment.AdjustmentDocumentID = IXLATOAdjustmentDocumentInfo.GetInfo("Work Order").AdjustmentDocumentID;
            }
            else
            {
                // A document that is not a work order is loaded as a direct charge; its department
                // is read unconditionally, so the ID must name one of the two.
                var directChargeInfo = DirectChargeInfo.GetInfo(documentID, false);
                // Without an asset, Organization keeps whatever NewAdjustment gave it, and that
                // value is what the billing lookup below receives.
                if (directChargeInfo.AssetID != null)
                {
                    adjustment.Organization = directChargeInfo.AssetOrganization; adjustment.AssetID = directChargeInfo.AssetID;
                }
                adjustment.DepartmentID = directChargeInfo.DepartmentID;
                adjustment.AccountChargeTypeID = BillingInfo.GetInfo(adjustment.Organization, "IPARTS").AccountChargeTypeID;
                adjustment.AdjustmentDocumentID = IXLATOAdjustmentDocumentInfo.GetInfo("Direct Charge").AdjustmentDocumentID;
            }
            // CreditID ties the adjustment to the credit; UpdateAdjustment and DeleteAdjustment
            // later load it by passing the credit ID to Adjustment.Get.
            adjustment.CreditID = creditID;
            adjustment.DocumentID = documentID;
            adjustment.Reason = returnType;
            adjustment.Amount = actualCredit;
            // Left unbilled here, unlike the public AddAdjustment overload, which marks its
            // adjustments billed.
            adjustment.IsBilled = false;
            adjustment.Save();
        }

        /// <summary>
        /// Creates and saves a billed adjustment for a work order or direct charge, doing nothing
        /// when actualCredit is zero. Billing type and adjustment document names come from
        /// StringResources; with isDocumentAdjustment false the no-document kind is used and
        /// DocumentID stays unset. It saves directly rather than through a command of its own.
        /// </summary>
        public static void AddAdjustment(int documentID, string reason, decimal actualCredit, int? statementID, bool isDocumentAdjustment = false)
        {
            if (actualCredit != decimal.Zero)
            {
                var adjustment = Adjustment.NewAdjustment();

                if (WorkOrderInfo.WorkorderIsExists(documentID))
                {
                    var workOrderInfo = WorkOrderInfo.GetInfo(documentID);
                    adjustment.Organization = workOrderInfo.AssetOrganization;
                    adjustment.DepartmentID = workOrderInfo.DepartmentID;
                    adjustment.AssetID = workOrderInfo.AssetID;
                    adjustment.AccountChargeTypeID = BillingInfo.GetInfo(adjustment.Organization, StringResources.WOAccountingChargeOrganization).AccountChargeTypeID;
                    adjustment.AdjustmentDocumentID = IXLATOAdjustmentDocumentInfo.GetInfo(isDocumentAdjustment ? StringResources.WorkOrder : StringResources.NoDocumentAvailable).AdjustmentDocumentID;
                }
                else
                {
                    var directChargeInfo = DirectChargeInfo.GetInfo(documentID, false);
                    if (directChargeInfo.AssetID != null)
                    {
                        adjustment.Organization = directChargeInfo.AssetOrganization; adjustment.AssetID = directChargeInfo.AssetID;
                    }
                    adjustment.DepartmentID = directChargeInfo.DepartmentID;
                    adjustment.AccountChargeTypeID = BillingInfo.GetInfo(adjustment.Organization, StringResources.DCAccountingChargeOrganization).AccountChargeTypeID;
                    adjustment.AdjustmentDocumentID = IXLATOAdjustmentDocumentInfo.GetInfo(isDocumentAdjustment ? StringResources.DirectCharge : StringResources.NoDocumentAvailable).AdjustmentDocumentID;
                }
                // StatementID is copied only when given, so a null leaves the adjustment off any
                // statement.
                if (statementID != null)
                {
                    adjustment.StatementID = statementID;
                }
                // Only document adjustments record the document ID; the others carry organization,
                // department and asset but no DocumentID.
                if (isDocumentAdjustment)
                {
                    adjustment.DocumentID = documentID;
                }
                adjustment.Reason = reason;
                adjustment.Amount = actualCredit;
                adjustment.IsBilled = true;
                adjustment.Save();
            }
        }

        
       /// <summary>
       /// Builds an unsaved adjustment from ready values, leaving CreditID, DocumentID, StatementID
       /// and IsBilled as NewAdjustment sets them; the caller decides whether to save it, as
       /// UpdateOtherCostCommand does only for a positive AssetID.
       /// </summary>
       public static Adjustment FillAdjustmentDetails(int adjustmentDocumentID, int departmentID, string organization, int? assetID, int accountChargeTypeID, string reason, decimal amount)
        {
            var newAdjustment = Adjustment.NewAdjustment();
            newAdjustment.AdjustmentDocumentID = adjustmentDocumentID;                    
            newAdjustment.DepartmentID = departmentID;
            newAdjustment.Organization = organization;
            newAdjustment.AssetID = assetID;
            newAdjustment.AccountChargeTypeID = accountChargeTypeID;
            newAdjustment.Reason = reason;
            newAdjustment.Amount = amount;
            return newAdjustment;
        }

        /// <summary>
        /// Writes the invoice and credit IDs onto the return record of the given type and returns
        /// true, or returns false for any returnType other than the exact, case-sensitive strings
        /// Core, Inventory, Warranty and PartIssue. Adding passes the new IDs and amount; deleting
        /// passes nulls for both IDs with the credit's amount, which unlinks the record. A false
        /// result makes DeleteItemFromCreditCommand keep the credit.
        /// </summary>
        private static bool UpdateInventoryReturnTypeTable(string returnType, int sourceRecordID, int? invoiceID, int? creditID, decimal? actualCredit)
        {
            var result = false;
            switch (returnType)
            {
                // Core returns store only the credit ID, not the invoice ID, and also keep the
                // asset's parts history in step with the credit.
                case "Core":
                    var returnCore = ReturnCore.Get(sourceRecordID);
                    returnCore.CreditID = creditID;
                    returnCore.Save();

                    // Linking with an amount adds a negative parts history entry, for example
                    // actualCredit 40.00 gives a cost of -40.00; unlinking (null creditID) with an
                    // amount removes that part issue's history entry instead. Both paths read
                    // PartIssueID.Value, so the core return must have a part issue.
                    if (creditID != null)
                    {
                        if (actualCredit != null)
                        {
                            //// Update Transaction
                            CreateHistoryTransaction(returnCore.PartIssueID.Value, -(decimal)actualCredit);
                        }
                    }
                    else if (actualCredit != null)
                    {
                        DeleteHistoryTransaction(returnCore.PartIssueID.Value);
                    }
                    result = true;
                    break;

                case "Inventory":
                    var returnInventory = ReturnInventory.Get(sourceRecordID);
                    returnInventory.InvoiceID = invoiceID;
                    returnInventory.CreditID = creditID;
                    returnInventory.Save();
                    result = true;
                    break;

                case "Warranty":
                    var returnWarranty = ReturnWarranty.Get(sourceRecordID);
                    returnWarranty.InvoiceID = invoiceID;
                    returnWarranty.CreditID = creditID;
                    returnWarranty.Save();
                    result = true;
                    break;

                // Part issue returns also copy the current status of the linked parts issue onto
                // the return record and flag it as coming from a vendor credit before saving.
                case "PartIssue":
                    var returnPartIssue = ReturnPartIssue.Get(sourceRecordID);
                    PartsIssueInfo partsIssue = null;
                    partsIssue = PartsIssueInfo.GetInfo(Convert.ToInt32(returnPartIssue.PartsIssueID));
                    returnPartIssue.PartIssueStatus = partsIssue.PartIssueStatus;
                    returnPartIssue.InvoiceID = invoiceID;
                    returnPartIssue.CreditID = creditID;
                    returnPartIssue.IsFromVendorCredit = true;
                    returnPartIssue.Save();
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Renames a part's number and storeroom and carries the new values into its transfer
        /// records and matching vendor part numbers, in one transaction.
        /// </summary>
        public static void ReassignPartNumberStoreroom(int partID, string newPartNumber, string newStoreroom, string originalPartNumber)
        {
            DataPortal.Execute(new ReassignPartNumberStoreroomCommand(partID, newPartNumber, newStoreroom, originalPartNumber));
        }

        /// <summary>
        /// Saves the user and person together and then drops their cached entries, so later reads
        /// load the new profile.
        /// </summary>
        public static void UpdateUserProfile(Person person, User user)
        {
            DataPortal.Execute(new UpdateUserProfileCommand(person, user));
        }

        /// <summary>
        /// Removes the cache entries stored under the person-ID and user-ID keys built here; a zero
        /// ID skips its key, and only entries under exactly these key formats are affected. With no
        /// cache instance nothing is removed, and an error is logged instead of throwing.
        /// </summary>
        public static void ClearCache(int personID, int UserID)
        {
            if (CacheManager.Instance != null)
            {

                if (personID != 0 && CacheManager.Instance.Exists(String.Format("_PersonID::{0}_", personID)))
                {
                    CacheManager.Instance.Remove(String.Format("_PersonID::{0}_", personID));
                }
                if (UserID != 0 && CacheManager.Instance.Exists(String.Format("_PersonInfoByUserID::{0}_", UserID)))
                {
                    CacheManager.Instance.Remove(String.Format("_PersonInfoByUserID::{0}_", UserID));
                }
            }
            else
            {
                Logger.Error("Cache Instance not available while clearing user cache");
            }

        }
        /// <summary>
        /// Merges one part into another through MergePartCommand and returns its Result, which is
        /// set to true only after every step completes; a failing step surfaces as an exception
        /// rather than a false return.
        /// </summary>
        public static bool MergePart(PartMerge partMerge)
        {
            return DataPortal.Execute(new MergePartCommand(partMerge)).Result;
        }

        /// <summary>
        /// Runs the Inventory.MergePartUpdate stored procedure for the part being merged and the
        /// part it merges into, within a 60-second transaction.
        /// </summary>
        public static void UpdateMergePartPartID(int ToBeMergedPartID, int MergeIntoPartID)
        {
            DataPortal.Execute(new UpdateMergePartPartIDCommand(ToBeMergedPartID, MergeIntoPartID));
        }

        /// <summary>
        /// Returns whether Inventory.TransactionIsExists yields a non-null scalar for the part; a
        /// query that returns no row gives false. The command has no Transactional attribute.
        /// </summary>
        public static bool PartTransactionExists(int partID)
        {
            return DataPortal.Execute(new PartTransactionExistsCommand(partID)).IsPartTransactionIDExists;
        }


        /// <summary>
        /// Calls UpdateMergePartPartID to reassign the merged part's ID to the target part and,
        /// under moving-average costing, adds an in-transaction on the target that carries the
        /// merged stock's quantity and cost. It reads both parts' last in-transactions first, then
        /// reassigns, then creates the new in-transaction only if the target has transactions.
        /// Under any other costing method only the reassignment runs. Nothing happens when the
        /// merged part has no transactions.
        /// </summary>
        private static void UpdateTransaction(PartMerge partMerge)
        {
            // MergedPartDetailID holds the part being merged away, and PartID the part it merges
            // into.
            var mergedPartID = partMerge.MergedPartDetailID;

            if (PartTransactionExists(mergedPartID))
            {
                var mergedTransactionQty = default(decimal);
                var originalTransactionQty = default(decimal);
                var mergedTransactionQtyLeft = default(decimal);
                var originalTransactionQtyLeft = default(decimal);
                var mergedTransactionTaxCost = default(decimal);
                var originalTransactionTaxCost = default(decimal);
                var mergedTransactionShipping = default(decimal);
                var originalTransactionShipping = default(decimal);
                var originalTransactionQtyAdded = default(decimal);
                var originalTransactionShippingAdded = default(decimal);
                var originalTransactionTaxCostAdded = default(decimal);
                var mergedTransactionCostAddition = default(decimal);
                var originalTransactionCostAddition = default(decimal);
                var originalTransactionCostAverage = default(decimal);
                var isPartsBothQtyIsZero = false;

                // Under moving-average costing the last in-transactions of both parts are read, so
                // a combined average can be used when neither has stock left.
                if ((int)CostingMethodType.MovingAverage ==
                    Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value))
                {
                    var mergedTransaction = TransactionInfo.GetLastInTransactionInfo(partMerge.MergedPartDetailID, false);
                    mergedTransactionQty = mergedTransaction.Qty;
                    mergedTransactionQtyLeft = mergedTransaction.QtyLeft;
                    mergedTransactionTaxCost = mergedTransaction.TaxCost;
                    mergedTransactionShipping = mergedTransaction.Shipping;
                    // Cost additions are total purchase cost, unit cost times received quantity,
                    // so they can be summed across parts and divided by the combined quantity.
                    mergedTransactionCostAddition = mergedTransaction.UnitCost * mergedTransactionQty;
                    // If reading the target part's last in-transaction throws, the exception is
                    // logged (a DataPortalException as a warning) and the original values stay
                    // zero, so the averages below use only the merged part's figures.
                    try
                    {
                        var originalTransaction = TransactionInfo.GetLastInTransactionInfo(partMerge.PartID, false);
                        originalTransactionQty = originalTransaction.Qty;
                        originalTransactionQtyLeft = originalTransaction.QtyLeft;
                        originalTransactionTaxCost = originalTransaction.TaxCost;
                        originalTransactionShipping = originalTransaction.Shipping;
                        originalTransactionCostAddition = originalTransaction.UnitCost * originalTransactionQty;
                    }
                    catch (DataPortalException ex)
                    {
                        FasterExceptionHandler.Instance.LogWarning(ex, ex.Message);
                    }
                    catch (Exception ex)
                    {
                        FasterExceptionHandler.Instance.LogException(ex, ex.Message);
                    }

                    // A blended price is built only when both parts have no quantity left.
                    // Example: merged Qty 10 at UnitCost 5 with Shipping 4 and TaxCost 2, target
                    // Qty 30 at 7 with 6 and 3; combined quantity 40, unit cost (50 + 210) / 40 =
                    // 6.5, shipping 10 / 40 = 0.25 and tax 5 / 40 = 0.125 per unit.
                    if ((mergedTransactionQtyLeft + originalTransactionQtyLeft) == decimal.Zero)
                    {
                        isPartsBothQtyIsZero = true;
                        originalTransactionQtyAdded = mergedTransactionQty + originalTransactionQty;
                        originalTransactionShippingAdded = mergedTransactionShipping + originalTransactionShipping;
                        originalTransactionTaxCostAdded = mergedTransactionTaxCost + originalTransactionTaxCost;
                        originalTransactionCostAverage =
                            (mergedTransactionCostAddition + originalTransactionCostAddition) / originalTransactionQtyAdded;
                    }
                }

                // The merged part's last in-transaction is read again (without the false argument)
                // before the reassignment and becomes the template for the new target
                // in-transaction; under other costing methods it stays null and is never used.
                var transaction = default(TransactionInfo);
                if ((int)CostingMethodType.MovingAverage == Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value))
                {
                    transaction = TransactionInfo.GetLastInTransactionInfo(partMerge.MergedPartDetailID);
                }

                // The reassignment comes after both reads above, which look up transactions by the
                // merged part's ID.
                var toPartID = partMerge.PartID;
                UpdateMergePartPartID(mergedPartID, toPartID);

                // The new in-transaction is written only when the target part has transactions
                // after the reassignment and costing is moving average.
                if (PartTransactionExists(toPartID) && (int)CostingMethodType.MovingAverage == Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value))
                {
                    // The template's transaction type ID is parsed back into
                    // InventoryTransactionType through its numeric string, and its date, reference
                    // and quantity are kept. Unit cost, per-unit shipping and per-unit tax come
                    // from the blended values when both parts were empty, and otherwise from the
                    // template as is.
                    TransactionHelper.CreateInventoryInTransactionWhileMergingPart((InventoryTransactionType)Enum.Parse(typeof(InventoryTransactionType), transaction.InventoryTransactionTypeID.ToString()), transaction.TransactionDate, 
                        partMerge.PartID, transaction.ReferenceID, transaction.Qty, isPartsBothQtyIsZero?originalTransactionCostAverage:transaction.UnitCost, 
                        isPartsBothQtyIsZero ?(originalTransactionShippingAdded /originalTransactionQtyAdded ):transaction.Shipping, isPartsBothQtyIsZero ? (originalTransactionTaxCostAdded / originalTransactionQtyAdded) : transaction.TaxCost);
                }
            }

        }

        /// <summary>
        /// Saves a MergedPartDetail snapshot of the merged part's descriptive fields, keyed by its
        /// PartID and linked to the PartMerge, with PartVarianceID cleared. MergePartCommand loads
        /// the part before UpdateTransaction runs, so the snapshot holds the values read before the
        /// merge.
        /// </summary>
        private static void SaveMergedPartDetailHistory(Part.Part mergedPart, PartMerge partMerge)
        {

            var mergedPartDetail = MergedPartDetail.NewMergedPartDetail();
            mergedPartDetail.MergedPartDetailID = mergedPart.PartID;
            mergedPartDetail.PartNumber = mergedPart.PartNumber;
            mergedPartDetail.Storeroom = mergedPart.Storeroom;
            mergedPartDetail.PartStatus = mergedPart.PartStatus;
            mergedPartDetail.PartName = mergedPart.PartName;
            mergedPartDetail.PartTypeID = mergedPart.PartTypeID;
            mergedPartDetail.PartStockTypeID = mergedPart.PartStockTypeID;
            mergedPartDetail.PartCategory = mergedPart.PartCategory;
            mergedPartDetail.AccountID = mergedPart.AccountID;
            mergedPartDetail.VendorID = mergedPart.VendorID;
            mergedPartDetail.RepairType = mergedPart.RepairType;
            mergedPartDetail.PartDesc = mergedPart.PartDesc;
            mergedPartDetail.BinLocation = mergedPart.BinLocation;
            mergedPartDetail.AlternateLocation = mergedPart.AlternateLocation;
            mergedPartDetail.PartDesc = mergedPart.PartDesc;
            mergedPartDetail.PartVarianceID = null;
            mergedPartDetail.CycleNumber = mergedPart.CycleNumber;
            mergedPartDetail.IsCycleDone = mergedPart.IsCycleDone;
            mergedPartDetail.PartMerge = partMerge;
            mergedPartDetail.Save();
        }

        /// <summary>
        /// Adds a parts cost entry for the parts issue to the work-order history of the asset on
        /// its repair, using the issue's transaction date and markup; repairs without an asset get
        /// no entry. It differs from EditHistoryTransaction in the boolean passed after
        /// partsIssueID (false here) and in not checking AssetID &gt; 0.
        /// </summary>
        public static void CreateHistoryTransaction(int partsIssueID, decimal cost)
        {
            var partsIssueInfo = PartsIssueInfo.GetInfo(partsIssueID);
            var repair = GetRepair(partsIssueID);
            if (repair.AssetID != null)
            {
                AssetHistory.CreateWorkOrderHistory(Convert.ToInt32(repair.AssetID), partsIssueInfo.TransactionDate, repair.RepairReasonID, cost,
                                                    AssetHistoryCostType.Parts, partsIssueID, false, partsIssueInfo.Markup,true);
            }
        }

        /// <summary>
        /// Same call as CreateHistoryTransaction but with true after partsIssueID;
        /// UpdateItemToCreditCommand uses it when a core credit's amount changes. It also skips
        /// assets with an ID of zero or less.
        /// </summary>
        private static void EditHistoryTransaction(int partsIssueID, decimal cost)
        {
            var partsIssueInfo = PartsIssueInfo.GetInfo(partsIssueID);

            var repair = GetRepair(partsIssueID);
            if (repair.AssetID != null && repair.AssetID > 0)
            {
                AssetHistory.CreateWorkOrderHistory(Convert.ToInt32(repair.AssetID), partsIssueInfo.TransactionDate, repair.RepairReasonID, cost,
                                                    AssetHistoryCostType.Parts, partsIssueID, true, partsIssueInfo.Markup,true);
            }
        }

        /// <summary>
        /// Deletes the parts-type work-order history entry of the parts issue; used when a core
        /// return is unlinked from its credit.
        /// </summary>
        private static void DeleteHistoryTransaction(int partsIssueID)
        {
            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Parts, partsIssueID, true);
        }

        /// <summary>
        /// Finds the repair that owns a parts issue by loading the issue and then its RepairID.
        /// </summary>
        private static Repair GetRepair(int partsIssueID)
        {
            return Repair.GetRepair(PartsIssueInfo.GetInfo(partsIssueID).RepairID);
        }

        /// <summary>
        /// Deletes a warranty claim after clearing WarrantyClaimID on each of its repairs and
        /// deleting its notes and attachments, all inside one transaction.
        /// </summary>
        public static void DeleteWarrantyClaim(int warrantyClaimID)
        {
            DataPortal.Execute(new DeleteWarrantyClaimCommand(warrantyClaimID));
        }

        /// <summary>
        /// Saves a new warranty claim, points the repair at its generated ID, saves the repair and
        /// returns that ID.
        /// </summary>
        public static int AddRepairToNewWarrantyClaim(WarrantyClaim warrantyClaim, Repair repair)
        {
            return DataPortal.Execute(new AddRepairToNewWarrantyClaimCommand(warrantyClaim, repair)).Result;
        }

        /// <summary>
        /// Sets QtyLeft to zero on the part's in-transactions under the configured costing method
        /// and returns a copy of them as they were before, so the caller can hand it to
        /// AdjustUpQuantity to put the quantities back.
        /// </summary>
        public static TransactionList AdjustDownQuanity(int partID)
        {
            return DataPortal.Execute(new AdjustDownQuanityCommand(partID)).TransactionList;
        }

        /// <summary>
        /// Writes back the QtyLeft values held in the given list, such as the copy
        /// AdjustDownQuanity returned.
        /// </summary>
        public static void AdjustUpQuantity(TransactionList transactionList)
        {
            DataPortal.Execute(new AdjustUpQuantityCommand(transactionList));
        }
        /// <summary>
        /// Saves the adjustment and the purchase order account inside one transaction scope.
        /// </summary>
        public static void AddAccountingAdjustment(Adjustment adjustment, PurchaseOrderAccount purchaseOrderAccount)
        {
            DataPortal.Execute(new AddAccountingAdjustmentCommand(adjustment, purchaseOrderAccount));
        }

        /// <summary>
        /// Records a part price adjustment according to the CostingMethod setting: one record under
        /// moving average, one or more under FIFO. Any other costing method saves nothing and still
        /// returns true, and errors propagate as exceptions.
        /// </summary>
        public static bool AdjustPartPrice(PartPriceAdjustmentCriteria partPriceAdjustmentCriteria)
        {
            return DataPortal.Execute(new AdjustPartPriceCommand(partPriceAdjustmentCriteria)).Result;
        }

        /// <summary>
        /// Copies the criteria into a single PartPriceAdjustment stamped with the shared timestamp.
        /// </summary>
        private static void SavePriceAdjustmentForMA(PartPriceAdjustmentCriteria partPriceAdjustmentCriteria, DateTime currentDateTime)
        {

            var partPriceAdjustment = PartPriceAdjustment.NewPartPriceAdjustment();
            partPriceAdjustment.AdditionalComments = partPriceAdjustmentCriteria.AdditionalComments;
            partPriceAdjustment.PartPriceAdjustmentReasonID = partPriceAdjustmentCriteria.PartPriceAdjustmentReasonID;
            partPriceAdjustment.Qty = partPriceAdjustmentCriteria.Qty;
            partPriceAdjustment.PartID = partPriceAdjustmentCriteria.PartID;
            partPriceAdjustment.OldUnitPrice = partPriceAdjustmentCriteria.OldUnitPrice;
            partPriceAdjustment.OldUnitTaxCost = partPriceAdjustmentCriteria.OldUnitTaxCost;
            partPriceAdjustment.OldUnitShipping = partPriceAdjustmentCriteria.OldUnitShipping;
            partPriceAdjustment.NewUnitPrice = partPriceAdjustmentCriteria.NewUnitPrice;
            partPriceAdjustment.NewUnitTaxCost = partPriceAdjustmentCriteria.NewUnitTaxCost;
            partPriceAdjustment.NewUnitShipping = partPriceAdjustmentCriteria.NewUnitShipping;
            partPriceAdjustment.IsNewPart = partPriceAdjustmentCriteria.IsNewPart;
            partPriceAdjustment.CreatedDate = currentDateTime;
            partPriceAdjustment.Save();

        }

        /// <summary>
        /// Under FIFO a new part gets one record from the criteria, while an existing part gets one
        /// child record per in-transaction listed for FIFO, each describing that receipt's
        /// remaining quantity and its old per-unit costs. The children are collected in one list
        /// and saved together.
        /// </summary>
        private static void SavePriceAdjustmentForFIFO(PartPriceAdjustmentCriteria partPriceAdjustmentCriteria, DateTime currentDateTime)
        {
            if (partPriceAdjustmentCriteria.IsNewPart)
            {
                var partPriceAdjustment = PartPriceAdjustment.NewPartPriceAdjustment();
                partPriceAdjustment.AdditionalComments = partPriceAdjustmentCriteria.AdditionalComments;
                partPriceAdjustment.PartPriceAdjustmentReasonID = partPriceAdjustmentCriteria.PartPriceAdjustmentReasonID;
                partPriceAdjustment.Qty = partPriceAdjustmentCriteria.Qty;
                partPriceAdjustment.PartID = partPriceAdjustmentCriteria.PartID;
                partPriceAdjustment.OldUnitPrice = partPriceAdjustmentCriteria.OldUnitPrice;
                partPriceAdjustment.OldUnitTaxCost = partPriceAdjustmentCriteria.OldUnitTaxCost;
                partPriceAdjustment.OldUnitShipping = partPriceAdjustmentCriteria.OldUnitShipping;
                partPriceAdjustment.NewUnitPrice = partPriceAdjustmentCriteria.NewUnitPrice;
                partPriceAdjustment.NewUnitTaxCost = partPriceAdjustmentCriteria.NewUnitTaxCost;
                partPriceAdjustment.NewUnitShipping = partPriceAdjustmentCriteria.NewUnitShipping;
                partPriceAdjustment.IsNewPart = partPriceAdjustmentCriteria.IsNewPart;
                partPriceAdjustment.CreatedDate = currentDateTime;
                partPriceAdjustment.Save();
            }
            else
            {
                // In-transactions of the part under FIFO; each becomes one child record.
                var transactionList = TransactionList.GetInTransactionList(partPriceAdjustmentCriteria.PartID, CostingMethodType.FirstInFirstOut);
                var partPriceAdjustmentList = PartPriceAdjustmentList.NewPartPriceAdjustmentList();

                foreach (var transaction in transactionList)
                {
                    var partPriceAdjustment = PartPriceAdjustment.NewChildPartPriceAdjustment();
                    partPriceAdjustment.AdditionalComments = partPriceAdjustmentCriteria.AdditionalComments;
                    partPriceAdjustment.PartPriceAdjustmentReasonID = partPriceAdjustmentCriteria.PartPriceAdjustmentReasonID;
                    // Quantity is the receipt's remaining stock, not the criteria's Qty, which
                    // this branch ignores along with the criteria's old prices.
                    partPriceAdjustment.Qty = transaction.QtyLeft;
                    partPriceAdjustment.PartID = partPriceAdjustmentCriteria.PartID;
                    partPriceAdjustment.OldUnitPrice = transaction.UnitCost;
                    // TaxCost and Shipping are receipt totals, so dividing by the received Qty
                    // gives per-unit values: Qty 20 with TaxCost 3 and Shipping 10 gives 0.15 and
                    // 0.5.
                    partPriceAdjustment.OldUnitTaxCost = transaction.TaxCost / transaction.Qty;
                    partPriceAdjustment.OldUnitShipping = transaction.Shipping / transaction.Qty;
                    partPriceAdjustment.NewUnitPrice = partPriceAdjustmentCriteria.NewUnitPrice;
                    partPriceAdjustment.NewUnitTaxCost = partPriceAdjustmentCriteria.NewUnitTaxCost;
                    partPriceAdjustment.NewUnitShipping = partPriceAdjustmentCriteria.NewUnitShipping;
                    partPriceAdjustment.CreatedDate = currentDateTime;
                    // TransactionID and ReceiptTransactionID tie each record to the receipt it
                    // revalues; IsNewPart is not set on these children.
                    partPriceAdjustment.TransactionID = transaction.TransactionID;
                    partPriceAdjustment.ReceiptTransactionID = transaction.ReceiptTransactionID;

                    partPriceAdjustmentList.Add(partPriceAdjustment);
                }

                partPriceAdjustmentList.Save();
            }
        }

        /// <summary>
        /// Saves application settings and, when the financial-account override setting is among
        /// them with pending changes, opens or closes the configured budget year, account,
        /// organization and budget to match.
        /// </summary>
        public static void UpdateAccountSettings(ApplicationSettingsList applicationSettingsList)
        {
            DataPortal.Execute(new UpdateAccountSettingsCommand(applicationSettingsList));
        }

        /// <summary>
        /// Returns the count from the IncomingAssetCountGet procedure for the serial number, or 0
        /// when the procedure returns no value.
        /// </summary>
        public static int GetIncomingAssetsCount(string SerialNumber)
        {
            return DataPortal.Execute(new IncomingAssetsCountCommand(SerialNumber)).Result;
        }

        /// <summary>
        /// Saves a new purchase order and its account lines together, stamping each line with the
        /// purchase order's saved ID before the lines are saved.
        /// </summary>
        public static void AddPurchaseOrderAndBudgetLineItem(VendorPurchaseOrder vendorPurchaseOrder, List<PurchaseOrderAccount> purchaseOrderAccountList)
        {
            DataPortal.Execute(new AddPurchaseOrderAndBudgetLineItemCommand(vendorPurchaseOrder, purchaseOrderAccountList));
        }

       
        /// <summary>
        /// Saves the alert code mapping list, then the repair mapping and the lookup when they are
        /// not null, in that order and in one transaction.
        /// </summary>
        public static void DeleteAlertMappings(AlertLookup alertLookup, AlertRepairMapping alertRepairMapping, AlertCodeMappingList alertCodeMappingList)
        {
            DataPortal.Execute(new DeleteAlertMappingsCommand(alertLookup, alertRepairMapping, alertCodeMappingList));
        }

        /// <summary>
        /// Returns whether Maint.PendingRepairGet finds a repair that is not completed for the
        /// asset, repair reason and group-component-action in the criteria.
        /// </summary>
        public static bool AssetPendingRepairExists(PendingRepairCriteria criteria)
        {
            return DataPortal.Execute(new AssetPendingRepairExistsCommand(criteria)).IsPendingRepairAssetExist;
        }

        /// <summary>
        /// Executes the named stored procedure with the given parameters and returns its first
        /// result set as a DataTable, with the timeout taken from the maintenance-schedule job
        /// setting.
        /// </summary>
        public static DataTable AutomateStoredProcedureExecution(string storedProcedureName, Dictionary<string, object> parameters)
        {
            return DataPortal.Execute(new AutomateStoredProcedureExecutionCommand(storedProcedureName, parameters)).DataTableToReturn;
        }

        
        /// <summary>
        /// Looks up labor standards for the asset's class and the repair group, component and
        /// action. It returns the LaborStandardID only when exactly one matches, and sets
        /// isLaborStandardFound to true whenever at least one matches but never back to false, so
        /// the caller supplies the starting value. A zero class or ID skips the lookup; exceptions
        /// are logged and yield null. Example: three matches give true and null.
        /// </summary>
        public static int? GetUniqueLaborStandard(int assetID, int repairGroupID, int repairComponentID, int repairActionID, ref bool isLaborStandardFound)
        {
            int? uniqueLaborStandardID = null;

            var classID = 0;
            TLLaborStandardInfoList laborStandardInfoList = null;
            try
            {
                // The class name stored on the asset is resolved to its ClassID; a failing lookup
                // ends in the catch below.
                classID = TLClassInfo.GetInfo(AssetInfo.Get(assetID).Class).ClassID;

                if (!classID.Equals(0) && !repairGroupID.Equals(0) && !repairComponentID.Equals(0) && !repairActionID.Equals(0))
                {
                    laborStandardInfoList = TLLaborStandardInfoList.GetInfoList(false, classID, repairGroupID, repairComponentID, repairActionID);

                    if(!Equals(laborStandardInfoList,null) && laborStandardInfoList.Count > 0)
                    {
                        isLaborStandardFound = true;

                        if(laborStandardInfoList.Count == 1)
                        {
                            uniqueLaborStandardID = laborStandardInfoList[0].LaborStandardID;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
            return uniqueLaborStandardID;
        }

        /// <summary>
        /// Saves the part request and, when a message of a type above None is given, processes it
        /// in the same command.
        /// </summary>
        public static void UpdatePartRequest(PartRequest partRequest, Message message)
        {
            DataPortal.Execute(new UpdatePartRequestCommand(partRequest, message));
        }

        /// <summary>
        /// Saves the parts issue, processes a message of a type above None, saves the optional
        /// adjustment, and returns the saved parts issue copy.
        /// </summary>
        public static PartsIssue UpdatePartIssue(PartsIssue partsIssue, Message message, Adjustment adjustment = null)
        {
            return DataPortal.Execute(new UpdatePartIssueCommand(partsIssue, message, adjustment)).PartsIssue;
        }

        /// <summary>
        /// Saves the message and applies it to its part request: cancellation for outsourced
        /// messages, or fill and remove quantities with inventory transactions and a recalculated
        /// request status.
        /// </summary>
        public static void ProcessRequestMessage(Message message)
        {
            DataPortal.Execute(new ProcessRequestMessageCommand(message));
        }

        /// <summary>
        /// Saves the labor and the optional adjustment, then, for a positive documentID,
        /// recalculates the labor-based markup other costs of that document.
        /// </summary>
        public static void UpdateLabor(Labor labor, Adjustment adjustment, int documentID)
        {
            DataPortal.Execute(new UpdateLaborCommand(labor, adjustment, documentID));
        }

        /// <summary>
        /// Saves the return part issue and, if given, its adjustment in one transaction.
        /// </summary>
        public static void UpdateReturnVendorPartIssue(ReturnPartIssue returnPartIssue, Adjustment adjustment)
        {
            DataPortal.Execute(new UpdateReturnPartIssueCommand(returnPartIssue, adjustment));
        }

        /// <summary>
        /// Saves the sublet and, if given, its adjustment in one transaction.
        /// </summary>
        public static void UpdateSublet(Sublet sublet, Adjustment adjustment)
        {
            DataPortal.Execute(new UpdateSubletCommand(sublet, adjustment));
        }

        /// <summary>
        /// Saves the other cost and, when the adjustment is not null and has a positive AssetID,
        /// the adjustment, in one transaction.
        /// </summary>
        public static void UpdateOtherCost(OtherCost otherCost, Adjustment adjustment)
        {
            DataPortal.Execute(new UpdateOtherCostCommand(otherCost, adjustment));
        }

        /// <summary>
        /// Recomputes each markup-type other cost on the document that includes the given category
        /// and saves it, together with an adjustment for the billed difference when one applies.
        /// Old and new billed amounts are cost times one plus markup: Cost 100 with Markup 0.1 was
        /// billed 110, a new cost of 120 bills 132, so the adjustment amount is 22. Each item is
        /// saved through UpdateOtherCost, one command per item.
        /// </summary>
        public static void CalculateAndUpdateOtherCost(int documentID, OtherCostCategory otherCostCategory)
        {
            bool isAccountSettingBillingAdjustmentToAsset = CheckAccountSettingBillingAdjustmentToAsset();
            Adjustment newAdjustment = null;
            TLOtherCostType tlOtherCostType = null;
            OtherCost otherCost = null;

            List<OtherCostInfo> otherCostInfoList = GetOtherCostInfoList(documentID, otherCostCategory);

            decimal otherCostAmount = 0;
            decimal otherCostAmountNew = 0;
            decimal billingMarkup = 0;
            bool isWorkOrderOtherCost = WorkOrderInfo.WorkorderIsExists(documentID);
            foreach (var otherCostInfo in otherCostInfoList)
            {
                tlOtherCostType = TLOtherCostType.Get(otherCostInfo.OtherCostTypeID);
                otherCost = OtherCost.GetOtherCost(otherCostInfo.OtherCostID);

                // The old billed amount must be taken before Cost is overwritten two lines below.
                otherCostAmount = otherCost.Cost * (1 + otherCost.Markup);
                // The new cost comes from the document's current parts, labor and sublet totals,
                // as the cost type defines them.
                otherCostAmountNew = CalculateOtherCostAmount(documentID, tlOtherCostType, isWorkOrderOtherCost);

                otherCost.Cost = otherCostAmountNew;
                billingMarkup = otherCostAmountNew * (1 + otherCost.Markup);

                // Building the adjustment and saving the other cost happen inside a
                // BypassPermissonCheck scope for the current user, which is disposed after each
                // item.
                using (new BypassPermissonCheck(Csla.ApplicationContext.User))
                {
                    newAdjustment = FillOtherCostAdjustmentDetails(isWorkOrderOtherCost, isAccountSettingBillingAdjustmentToAsset, otherCost, otherCostAmount, billingMarkup, otherCostInfo);

                    UpdateOtherCost(otherCost, newAdjustment);
                }
            }
        }

        /// <summary>
        /// Returns an unsaved adjustment for the change in billed amount, or null when the amounts
        /// are equal, the other cost is not on a statement, or the individual-adjustments setting
        /// is off. A failed work order, direct charge or billing lookup is passed to the exception
        /// handler; if that returns, the result stays null.
        /// </summary>
        private static Adjustment FillOtherCostAdjustmentDetails(bool isWorkOrderOtherCost, bool isAccountSettingBillingAdjustmentToAsset, OtherCost otherCost, decimal otherCostAmount, decimal otherCostAmountNew, 
            OtherCostInfo otherCostInfo)
        {
            Adjustment newAdjustment = null;

            if (!otherCostAmountNew.Equals(otherCostAmount) && otherCostInfo.StatementID != null && isAccountSettingBillingAdjustmentToAsset)
            {
                try
                {
                    var assetOrganization = string.Empty;
                    var workOrderDocumentID = 0;
                    var departmentID = 0;
                    var assetID = 0;

                    // The document is read as a work order or a direct charge depending on the
                    // flag the caller computed, to get organization, department and asset.
                    if (isWorkOrderOtherCost)
                    {
                        var workOrderInfo = WorkOrderInfo.GetInfo(otherCost.DocumentID);
                        assetOrganization = workOrderInfo.AssetOrganization;
                        workOrderDocumentID = workOrderInfo.DocumentID;
                        departmentID = workOrderInfo.DepartmentID;
                        assetID = workOrderInfo.AssetID;
                    }
                    else
                    {
                        var directChargeInfo = DirectChargeInfo.GetInfo(otherCost.DocumentID, false);
                        assetOrganization = directChargeInfo.AssetOrganization;
                        workOrderDocumentID = directChargeInfo.DocumentID;
                        departmentID = directChargeInfo.DepartmentID;
                        // A direct charge without an asset converts to 0, and
                        // UpdateOtherCostCommand then skips saving the adjustment because its
                        // AssetID is not positive.
                        assetID = Convert.ToInt32(directChargeInfo.AssetID);
                    }

                    try
                    {
                        // If this lookup throws a DataPortalException whose message contains the
                        // BillingInfoGet text, it is reported below as a billing type not mapped
                        // for that organization.
                        var accountChargeTypeID = BillingInfo.GetInfo(assetOrganization, StringResources.WOAccountingBillingTypeMiscCosts).AccountChargeTypeID;
                        // Reason arguments, in order: document ID, statement ID, old billed amount
                        // formatted to five decimals, other cost ID and other cost type ID.
                        var reason = string.Format(StringResources.AdjustmentReasonOtherCostEdit, workOrderDocumentID, otherCostInfo.StatementID, string.Format("{0:0.00000}", otherCostAmount), otherCostInfo.OtherCostID, otherCostInfo.OtherCostTypeID);
                        // The adjustment amount is new minus old billed amount, positive when the
                        // charge grew; the adjustment document is AdjustmentDocumentType.WorkOrder
                        // for both document kinds.
                        var amount = otherCostAmountNew - otherCostAmount;

                        newAdjustment = FillAdjustmentDetails(Convert.ToInt32(AdjustmentDocumentType.WorkOrder), departmentID, assetOrganization, assetID, accountChargeTypeID, reason, amount);
                    }
                    catch (DataPortalException ex)
                    {
                        if (ex.Message.Contains(ExceptionResources.BillingInfoGet))
                        {
                            var billingTypeNotMapped = new DataPortalException(string.Format(ExceptionResources.BillingTypeNotMapped,"AssetOrganization: " + assetOrganization), new BusinessHelper());
                            FasterExceptionHandler.Instance.HandleException(billingTypeNotMapped, ExceptionResources.BillingTypeNotMapped, null, null);
                        }
                        else
                        {
                            FasterExceptionHandler.Instance.HandleException(ex, ExceptionResources.BillingTypeNotMapped, null, null);
                        }
                    }
                    catch (Exception ex)
                    {
                        FasterExceptionHandler.Instance.HandleException(ex, ExceptionResources.BillingInfoGet, null, null, new[] {"AssetOrganization: " + assetOrganization});
                    }
                }
                catch (Exception ex)
                {
                    FasterExceptionHandler.Instance.HandleException(ex, isWorkOrderOtherCost ? ExceptionResources.WorkOrderInfoGet : ExceptionResources.DirectChargeInfoGet, null, null, new[] { "DocumentID: " + otherCost.DocumentID});
                }
            }

            return newAdjustment;
        }
        
        /// <summary>
        /// Returns the document's markup-type other costs that include the given category's costs;
        /// any other category yields an empty list.
        /// </summary>
        private static List<OtherCostInfo> GetOtherCostInfoList(int documentID, OtherCostCategory otherCostCategory)
        {
            List<OtherCostInfo> otherCostInfoList = new List<OtherCostInfo>();
            switch (otherCostCategory)
            {
                case OtherCostCategory.Parts:
                    otherCostInfoList = OtherCostInfoList.GetInfoList(documentID).Where(x => x.CostType == Convert.ToInt16(OtherCostType.Markup) && x.IsIncludePart).ToList();
                    break;
                case OtherCostCategory.Labor:
                    otherCostInfoList = OtherCostInfoList.GetInfoList(documentID).Where(x => x.CostType == Convert.ToInt16(OtherCostType.Markup) && x.IsIncludeLabor).ToList();
                    break;
                case OtherCostCategory.Sublet:
                    otherCostInfoList = OtherCostInfoList.GetInfoList(documentID).Where(x => x.CostType == Convert.ToInt16(OtherCostType.Markup) && x.IsIncludeSublet).ToList();
                    break;
            }

            return otherCostInfoList;
        }

        /// <summary>
        /// Fixed cost types return CostAmount unchanged. Markup types take CostAmount as a
        /// percentage of the included bases, parts for any document and labor and sublet only for
        /// work orders, and then clamp to MinCharge or MaxCharge. Example: parts 200 and labor 300
        /// at 5 give 25; with MinCharge 30 the result is 30.
        /// </summary>
        public static decimal CalculateOtherCostAmount(int documentID, TLOtherCostType tlOthercostType, bool isWorkOrderOtherCost)
        {
            if (tlOthercostType.CostType != Convert.ToInt16(OtherCostType.Markup))
            {
                return Convert.ToDecimal(tlOthercostType.CostAmount);
            }

            decimal result;
            decimal baseAmountToReturn = 0;

            if (tlOthercostType.IsIncludePart)
            {
                decimal partsIssueTotalCost = 0;
                int outGridCount = 0;
                // The parts-issue total comes back through the ref argument; the grid rows
                // themselves are discarded.
                PartIssueGridInfoList.GetInfoList(documentID, 0, 0, true, false, string.Empty, ref outGridCount,
                                                  ref partsIssueTotalCost);
                baseAmountToReturn = baseAmountToReturn + partsIssueTotalCost;

            }
            if (isWorkOrderOtherCost)
            {
                if (tlOthercostType.IsIncludeLabor)
                {
                    baseAmountToReturn = baseAmountToReturn + LaborGridInfoList.GetLaborCostSum(documentID);
                }

                if (tlOthercostType.IsIncludeSublet)
                {
                    var sublets = SubletInfoList.GetInfoList(documentID, null);
                    // Each sublet counts with tax and markup: SubTotalCost 100, TaxCost 8 and
                    // Markup 0.2 give 108 × 0.2 + 108 = 129.6.
                    baseAmountToReturn = baseAmountToReturn + sublets.Sum(x => (((x.SubTotalCost + x.TaxCost) * x.Markup) + (x.SubTotalCost + x.TaxCost)));
                }
            }

            result = baseAmountToReturn * Convert.ToDecimal(tlOthercostType.CostAmount) / 100;
            // MinCharge is checked first, so MaxCharge applies only when the result is not below
            // the minimum.
            if (tlOthercostType.MinCharge != null && result < tlOthercostType.MinCharge)
            {
                result = (decimal)tlOthercostType.MinCharge;
            }
            else if (tlOthercostType.MaxCharge != null && result > tlOthercostType.MaxCharge)
            {
                result = (decimal)tlOthercostType.MaxCharge;
            }

            return result;
        }

        /// <summary>
        /// Totals all other costs of the document as they would be if one category's base cost
        /// became newCost, taking the other bases from repairCostInfo (zero when it is null).
        /// Non-markup items add their stored Cost; markup items add CostAmount percent of the
        /// included bases, with no MinCharge or MaxCharge step. Example: parts replaced by 200,
        /// labor 50, a 10% parts-and-labor markup plus a fixed 15 give 25 + 15 = 40.
        /// </summary>
        public static decimal RecalculateOtherCostAmount(int documentID, OtherCostCategory otherCostCategory, RepairCostInfo repairCostInfo, decimal newCost)
        {
            decimal totalOtherCost = 0;
            decimal partIssueCost = 0;
            decimal laborCost = 0;
            decimal subletCost = 0;
            if (repairCostInfo != null)
            {
                partIssueCost = repairCostInfo.PartsIssueCost;
                laborCost = repairCostInfo.LaborCost;
                subletCost = repairCostInfo.SubletCost;
            }      
            // Only the chosen category's base is replaced; the other two keep the repairCostInfo
            // values.
            switch (otherCostCategory)
            {
                case OtherCostCategory.Parts:
                    partIssueCost = newCost;
                    break;
                case OtherCostCategory.Labor:
                    laborCost = newCost;
                    break;
                case OtherCostCategory.Sublet:
                    subletCost = newCost;
                    break;
            }

            foreach (var otherCostInfo in OtherCostInfoList.GetInfoList(documentID))
            {
                var tlOtherCostType = TLOtherCostType.Get(otherCostInfo.OtherCostTypeID);
                // Whether an item is a markup is read from the stored item's CostType, while its
                // included bases and percentage come from its cost type.
                if (otherCostInfo.CostType != Convert.ToInt16(OtherCostType.Markup))
                {
                    totalOtherCost = totalOtherCost + otherCostInfo.Cost;
                    continue;
                }

                decimal totalCostAmount = 0;

                if (tlOtherCostType.IsIncludePart)
                {
                    totalCostAmount = totalCostAmount + partIssueCost;
                }

                if (tlOtherCostType.IsIncludeLabor)
                {
                    totalCostAmount = totalCostAmount + laborCost;
                }

                if (tlOtherCostType.IsIncludeSublet)
                {
                    totalCostAmount = totalCostAmount + subletCost;
                }

                totalOtherCost = totalOtherCost + (totalCostAmount * Convert.ToDecimal(tlOtherCostType.CostAmount) / 100);
            }
            return totalOtherCost;
        }

        /// <summary>
        /// Saves the direct charge parts issue and the optional adjustment in one transaction and
        /// returns the saved parts issue.
        /// </summary>
        public static DirectChargePartsIssue UpdateDirectChargePartsIssue(DirectChargePartsIssue directChargePartsIssue, Adjustment adjustment)
        {
            return DataPortal.Execute(new UpdateDirectChargePartsIssueCommand(directChargePartsIssue, adjustment)).DirectChargePartsIssue;
        }

        /// <summary>
        /// True only when the individual work order and direct charge adjustments setting exists
        /// and its value is TRUE in any letter case; a missing, blank or other value gives false.
        /// </summary>
        public static bool CheckAccountSettingBillingAdjustmentToAsset()
        {
            var accountSettingInfo = ApplicationSettingsInfo.GetInfo(ApplicationSetting.ENABLEWorkOrderDirectChargeIndividualAdjustments);
            if (accountSettingInfo != null && !string.IsNullOrWhiteSpace(accountSettingInfo.Value) && accountSettingInfo.Value.Equals("TRUE", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs vendor.FuelSiteDispenserMapping with the source and destination vendor and fuel
        /// site pump IDs; the procedure's return value is ignored.
        /// </summary>
        public static void MergeFuelSiteDispenser(int sourceVendorID, int destinationVendorID, int sourceVendorFuelSitePumpID, int destionationVendorFuelSitePumpID)
        {
            DataPortal.Execute(new MergeFuelSiteDispenserCommand(sourceVendorID,destinationVendorID,sourceVendorFuelSitePumpID,destionationVendorFuelSitePumpID));
        }

        /// <summary>
        /// Saves the report schedule and then the report configuration in one transaction.
        /// </summary>
        public static void SaveExportAndSchedule(ReportSchedule reportSchedule, ReportConfiguration reportConfiguration)
        {
            DataPortal.Execute(new SaveExportAndScheduleCommand(reportSchedule, reportConfiguration));
        }
        

        /// <summary>
        /// Deletes a statement through the accounting.StatementDelete procedure, with
        /// CommandTimeout set to 0 and no Transactional attribute on the command.
        /// </summary>
        public static void DeleteStatement(int statementID)
        {
            DataPortal.Execute(new DeleteStatementCommand(statementID));
        }

        /// <summary>
        /// Passes an object's created and modified dates, and optionally its return dates, to
        /// maint.AuthorshipUpdate. Null return dates become DateTime's default value, which the
        /// command treats as not supplied.
        /// </summary>
        public static void UpdateAuthorship(string objectType, int objectID, DateTime createdDate, DateTime modifiedDate, DateTime? returnCreatedDate = null, DateTime? returnModifiedDate = null, bool isWithReturn = false, int partVarianceId = 0, int partPriceAdjustmentId=0)
        {
            DataPortal.Execute(new UpdateAuthorshipCommand(objectType, objectID, createdDate, modifiedDate, returnCreatedDate ?? new DateTime(), returnModifiedDate ?? new DateTime(), isWithReturn, partVarianceId, partPriceAdjustmentId));
        }

        /// <summary>
        /// Runs asset.OrgUtilizationDelete for the year, month and asset with CommandTimeout 0; the
        /// affected row count is not checked.
        /// </summary>
        public static void DeleteOrgUtilization(int year, int month, int assetID)
        {
            DataPortal.Execute(new DeleteOrgUtilizationCommand(year, month, assetID));
        }

        #region Command class only for backend calculations

        /// <summary>
        /// Creates one Billing per entry of the given billing type list for a single organization,
        /// all with the same account charge type.
        /// </summary>
        [Serializable]

        class AddOrganizationAndBillingTypeCommand : CommandBase<AddOrganizationAndBillingTypeCommand>
        {
            /// <summary>
            /// Billing types to create; null means no rows are created and nothing is saved.
            /// </summary>
            private readonly IXLATOAccountBillingTypeInfoList _ixlaToAccountBillingTypeInfoListProperty;
            private readonly int _defaultAccountChargeTypeID;
            private readonly string _organization;

            public AddOrganizationAndBillingTypeCommand(IXLATOAccountBillingTypeInfoList ixlatoAccountBillingTypeInfoList, 
                                                        int defaultAccountChargeTypeID, 
                                                        string organization)
            {
                _ixlaToAccountBillingTypeInfoListProperty = ixlatoAccountBillingTypeInfoList;
                _defaultAccountChargeTypeID = defaultAccountChargeTypeID;
                _organization = organization;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {

                // The list is created for the organization before the null check but is saved only
                // when the source list exists, even when that list is empty.
                var billingList = BillingList.NewBillingList(_organization);
                if (_ixlaToAccountBillingTypeInfoListProperty != null)
                {
                    foreach (var ixlatoAccountBillingTypeInfo in _ixlaToAccountBillingTypeInfoListProperty)
                    {
                        var billing = Billing.NewBilling();
                        billing.BillingType = ixlatoAccountBillingTypeInfo.BillingType;
                        billing.Organization = _organization;
                        billing.AccountChargeTypeID = _defaultAccountChargeTypeID;

                        billingList.Add(billing);
                    }
                    billingList.Save();
                }

            }
        }

        /// <summary>
        /// Creates one Billing row from a single organization, billing type and account charge
        /// type.
        /// </summary>
        [Serializable]

        class AddOrganizationAndBillingTypeListCommand : CommandBase<AddOrganizationAndBillingTypeListCommand>
        {
            private readonly string _billingType;
            private readonly int _defaultAccountChargeTypeID;
            private readonly string _organization;

            public AddOrganizationAndBillingTypeListCommand(int defaultAccountChargeTypeID,
                                                        string organization,
                                                        string billingType)
            {
                _billingType = billingType;
                _defaultAccountChargeTypeID = defaultAccountChargeTypeID;
                _organization = organization;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {

                // The parameterless list factory is used here, and the organization is set only on
                // the row itself.
                var billingList = BillingList.NewBillingList();
                var billing = Billing.NewBilling();
                billing.BillingType = _billingType;
                billing.Organization = _organization;
                billing.AccountChargeTypeID = _defaultAccountChargeTypeID;


                billingList.Add(billing);


                billingList.Save();


            }
        }

        /// <summary>
        /// Writes meter replacement readings for a labor entry and saves the labor in the same
        /// transaction, exposing the new LaborID as Result.
        /// </summary>
        [Serializable]

        class AddMeterReplacementReadingWithLaborTransactionCommand : CommandBase<AddMeterReplacementReadingWithLaborTransactionCommand>
        {
            public Labor Labor
            {
                get { return ReadProperty(LaborProperty); }
            }

            private static readonly PropertyInfo<Labor> LaborProperty = RegisterProperty<Labor>(c => c.Labor);

            private readonly int _meterID;
            /// <summary>
            /// Stored as int? to match the shared reading method, but the constructor always
            /// supplies a value, so the new-meter reading is always written.
            /// </summary>
            private readonly int? _newReading;
            private readonly int _oldReading;
            private readonly int _originalOldReading;
            private int _result;

            public int Result
            {
                get
                {
                    return _result;
                }
            }

            public AddMeterReplacementReadingWithLaborTransactionCommand(Labor labor, int meterID, int newReading, int oldReading, int originalOldReading)
            {
                LoadProperty(LaborProperty, labor);
                _meterID = meterID;
                _newReading = newReading;
                _oldReading = oldReading;
                _originalOldReading = originalOldReading;
            }

            /// <summary>
            /// The readings are written before the labor is saved; because the labor's
            /// TransactionDate is passed, the technician's entry dates the readings only when that
            /// date is null.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                AddMeterReadingBeforeMeterReplacement(_meterID, Labor.TechnicianID, Labor.RepairID, 
                                                      _newReading, _oldReading, _originalOldReading, Labor.TransactionDate);

                // Result is taken from the copy Save returns, which carries the stored LaborID.
                _result = Labor.Save().LaborID;
            }
        }

        /// <summary>
        /// Writes meter replacement readings for a sublet, saves the optional adjustment and then
        /// the sublet, exposing the new SubletID as Result.
        /// </summary>
        [Serializable]

        class AddMeterReplacementReadingWithSubletTransactionCommand : CommandBase<AddMeterReplacementReadingWithSubletTransactionCommand>
        {
            public Sublet Sublet
            {
                get { return ReadProperty(SubletProperty); }
            }

            public Adjustment adjustment
            {
                get { return ReadProperty(AdjustmentProperty); }
            }

            private static readonly PropertyInfo<Sublet> SubletProperty = RegisterProperty<Sublet>(c => c.Sublet);
            private static readonly PropertyInfo<Adjustment> AdjustmentProperty = RegisterProperty<Adjustment>(c => c.adjustment);

            private readonly int _meterID;
            private readonly int? _newReading;
            private readonly int _oldReading;
            private readonly int _originalOldReading;
            private int _result;

            public int Result
            {
                get
                {
                    return _result;
                }
            }

            public AddMeterReplacementReadingWithSubletTransactionCommand(Sublet sublet, int meterID, int? newReading, int oldReading, int originalOldReading, Adjustment adjustment)
            {
                LoadProperty(SubletProperty, sublet);
                LoadProperty(AdjustmentProperty, adjustment);
                _meterID = meterID;
                _newReading = newReading;
                _oldReading = oldReading;
                _originalOldReading = originalOldReading;
            }

            /// <summary>
            /// No technician is passed, so the sublet's ReturnDate alone dates the readings and
            /// must have a value whenever a reading is written.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                AddMeterReadingBeforeMeterReplacement(_meterID, null, Sublet.RepairID, _newReading, 
                                                      _oldReading, _originalOldReading, Sublet.ReturnDate);                

                // The adjustment is saved before the sublet, and a null adjustment is skipped.
                if (adjustment != null)
                {
                    adjustment.Save();
                }

                _result = Sublet.Save().SubletID;
            }
        }

        /// <summary>
        /// Holds the arguments of a meter replacement, writes up to two meter transactions, then
        /// shifts meter-based PM and SA cycles by the replacement offset.
        /// </summary>
        [Serializable]
        class AddMeterReadingBeforeMeterReplacementCommand : CommandBase<AddMeterReadingBeforeMeterReplacementCommand>
        {
            private readonly int _meterID;
            private readonly int? _technicianID;
            private readonly int _repairID;
            private readonly int? _newReading;
            private readonly int _oldReading;
            private readonly int _originalOldReading;
            private readonly DateTime? _transactionDate;
            /// <summary>
            /// Copied onto every meter transaction, PM and SA cycle this command saves.
            /// </summary>
            private readonly bool _enableDeadlockRetry;
            
            public AddMeterReadingBeforeMeterReplacementCommand(int meterID, int? technicianID, int repairID, int? newReading, 
                                                                int oldReading, int originalOldReading, DateTime? transactionDate, bool enableDeadlockRetry)
            {
                _meterID = meterID;
                _technicianID = technicianID;
                _repairID = repairID;
                _newReading = newReading;
                _oldReading = oldReading;
                _originalOldReading = originalOldReading;
                _transactionDate = transactionDate;
                _enableDeadlockRetry = enableDeadlockRetry;
            }

            /// <summary>
            /// Example: original old reading 49000, old reading 50000, new reading 10. An old-meter
            /// reading of 50000 is saved at the transaction minute, then a new-meter reading of 10
            /// one minute later with Offset 49990; a cycle with NextDue 52000 and CycleLength 2000
            /// becomes NextDue 2010 and PreviousDue 10.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                var assetMeterInfo = AssetMeterInfo.GetInfo(_meterID);
                // The department is resolved from the meter's Department value and stamped on both
                // transactions.
                var department = TLDepartmentInfo.GetInfo(assetMeterInfo.Department);

                DateTime? transactionDate;
                // An explicit date wins; without one, the technician's direct entry on the repair
                // supplies it; with neither, the date stays null.
                if (_transactionDate == null && _technicianID != null)
                {
                    transactionDate = TechnicianDirectInfo.GetInfo(Convert.ToInt32(_technicianID), _repairID).TransactionDate;
                }
                else
                {
                    transactionDate = _transactionDate;
                }

                const int meterSourceId = (int)MeterSource.Work_Order;
                // The old meter gets a closing reading only when the reported old reading is above
                // the original one; an equal or lower value writes nothing for the old meter.
                if (_oldReading > _originalOldReading)
                {
                    var previousMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
                    // Formatting with the general short pattern and parsing back drops the
                    // seconds, so the reading lands on a whole minute.
                    previousMeterTransaction.TransactionDate = Convert.ToDateTime(transactionDate.Value.ToString("g"));
                    previousMeterTransaction.MeterID = _meterID;
                    previousMeterTransaction.MeterSourceID = meterSourceId;
                    previousMeterTransaction.Reading = _oldReading;
                    previousMeterTransaction.IsValidMeterTransaction = true;
                    previousMeterTransaction.IsOverride = false;
                    previousMeterTransaction.DepartmentID = department.DepartmentID;
                    // The old-meter reading carries no offset and no RepairID; only the new-meter
                    // reading has them.
                    previousMeterTransaction.Offset = 0;
                    previousMeterTransaction.EnableDeadlockRetry = _enableDeadlockRetry;
                    previousMeterTransaction.Save();
                }

                if (_newReading != null)
                {
                    var currentMeterTransaction = AssetMeterTransaction.NewAssetMeterTransaction();
                    // One minute after the old reading, so the new meter's reading sorts after the
                    // old meter's closing reading.
                    currentMeterTransaction.TransactionDate = Convert.ToDateTime(transactionDate.Value.ToString("g")).AddMinutes(1);
                    currentMeterTransaction.MeterID = _meterID;
                    currentMeterTransaction.MeterSourceID = meterSourceId;
                    currentMeterTransaction.Reading = Convert.ToInt32(_newReading);
                    currentMeterTransaction.IsValidMeterTransaction = true;
                    currentMeterTransaction.IsOverride = false;
                    currentMeterTransaction.DepartmentID = department.DepartmentID;
                    // Offset is old minus new, the amount the meter scale drops, and every due
                    // point below is reduced by it.
                    currentMeterTransaction.Offset = Convert.ToInt32(_oldReading - _newReading);
                    currentMeterTransaction.RepairID = _repairID;
                    currentMeterTransaction.EnableDeadlockRetry = _enableDeadlockRetry;
                    // The saved copy is kept, so its Offset is the persisted value used for the
                    // cycles.
                    currentMeterTransaction = currentMeterTransaction.Save();
                    
                    // PM cycles are loaded only when the asset has a meter cycle; each PM is
                    // flagged for deadlock retry even if none of its cycles use this meter, and
                    // the list is saved only when something changed.
                    if (AssetPmInfo.MeterCycleExistsForAsset(assetMeterInfo.AssetID))
                    {
                        var pmList = PmList.GetList(assetMeterInfo.AssetID, assetMeterInfo.MeterID);
                        foreach (var pm in pmList)
                        {
                            var pmMeterCycles = pm.PmMeterCycleList.Where(pmMeterCycle => pmMeterCycle.AssetMeterID == assetMeterInfo.MeterID);
                            if (pmMeterCycles.Any())
                            {
                                foreach (var pmMeterCycle in pmMeterCycles)
                                {
                                    pmMeterCycle.NextDue = pmMeterCycle.NextDue - currentMeterTransaction.Offset;
                                    // PreviousDue is rebuilt from the already shifted NextDue,
                                    // keeping the two exactly one CycleLength apart.
                                    pmMeterCycle.PreviousDue = pmMeterCycle.NextDue - pmMeterCycle.CycleLength;
                                }
                            }
                            pm.EnableDeadlockRetry = _enableDeadlockRetry;
                        }
                        if (pmList.IsDirty)
                        {
                            pmList.Save();
                        }
                    }

                    // SA cycles for the asset and meter are always loaded, shifted the same way
                    // and saved, without the PM existence check.
                    var saMeterCycles = SaMeterCycleList.GetList(assetMeterInfo.AssetID, assetMeterInfo.MeterID);
                    foreach (var saMeterCycle in saMeterCycles)
                    {
                        saMeterCycle.NextDue = saMeterCycle.NextDue - currentMeterTransaction.Offset;
                        saMeterCycle.PreviousDue = saMeterCycle.NextDue - saMeterCycle.CycleLength;
                        saMeterCycle.EnableDeadlockRetry = _enableDeadlockRetry;
                    }
                    saMeterCycles.Save();
                }
            }
        }
        
        /// <summary>
        /// Saves a credit and links it to the return record it was created for, adding an unbilled
        /// adjustment for Core and Warranty returns.
        /// </summary>
        [Serializable]

        class AddItemToCreditCommand : CommandBase<AddItemToCreditCommand>
        {
            public Credit Credit
            {
                get { return ReadProperty(CreditProperty); }
            }

            private static readonly PropertyInfo<Credit> CreditProperty = RegisterProperty<Credit>(c => c.Credit);

            private readonly string _returnType;
            private readonly int _sourceRecordID;
            private readonly int _documentID;

            public AddItemToCreditCommand(Credit credit, string returnType, int sourceRecordID, int documentID)
            {
                LoadProperty(CreditProperty, credit);
                _returnType = returnType;
                _sourceRecordID = sourceRecordID;
                _documentID = documentID;

            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The saved copy provides the generated CreditID, the invoice and the actual
                // credit used below.
                var newCredit = Credit.Save();
                // A zero CreditID after saving means nothing is linked and no adjustment is made.
                if (newCredit.CreditID != 0)
                {
                    //use the source type to decide which return type table needs to be updated with the
                    //resulting invoice and credit ID.
                    UpdateInventoryReturnTypeTable(_returnType,_sourceRecordID, newCredit.InvoiceID, newCredit.CreditID, newCredit.ActualCredit);

                    // Inventory and PartIssue credits get no adjustment; the comparison is exact
                    // and case-sensitive.
                    if (_returnType.Equals("Core") ||_returnType.Equals("Warranty"))
                    {//add adjustment
                        AddAdjustment(newCredit.CreditID,_documentID,_returnType,newCredit.ActualCredit);
                    }
                }
            }
        }

        /// <summary>
        /// Resaves a changed credit and carries its new actual credit into the history entry and
        /// adjustment of Core and Warranty returns.
        /// </summary>
        [Serializable]

        class UpdateItemToCreditCommand : CommandBase<UpdateItemToCreditCommand>
        {
            public Credit Credit
            {
                get { return ReadProperty(CreditProperty); }
            }

            private static readonly PropertyInfo<Credit> CreditProperty = RegisterProperty<Credit>(c => c.Credit);

            private readonly string _returnType;
            private readonly int _sourceRecordID;

            public UpdateItemToCreditCommand(Credit credit, string returnType, int sourceRecordID)
            {
                LoadProperty(CreditProperty, credit);
                _returnType = returnType;
                _sourceRecordID = sourceRecordID;

            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                var newCredit = Credit.Save();
                if (_returnType == "Core")
                {
                    var sourceRecord = ReturnCore.Get(_sourceRecordID);
                    // The core return's parts history is rewritten with the negated new credit,
                    // for example 30.00 becomes -30.00.
                    EditHistoryTransaction(sourceRecord.PartIssueID.Value, -newCredit.ActualCredit);
                    UpdateAdjustment(newCredit.CreditID, newCredit.ActualCredit);                  
                }
                else if (_returnType.Equals("Warranty"))
                {
                    UpdateAdjustment(newCredit.CreditID, newCredit.ActualCredit);
                }
            }
        }

        /// <summary>
        /// Deletes a credit and unlinks its return record, unless the related Core or Warranty
        /// adjustment is already on a statement.
        /// </summary>
        [Serializable]

        class DeleteItemFromCreditCommand : CommandBase<DeleteItemFromCreditCommand>
        {
            
            private readonly int _creditID;
            private readonly string _returnType;
            private readonly int _sourceRecordID;

            public DeleteItemFromCreditCommand(int creditID, string returnType, int sourceRecordID)
            {                
                _creditID = creditID;
                _returnType = returnType;
                _sourceRecordID = sourceRecordID;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The credit is loaded first because its ActualCredit is needed to remove a core
                // return's history entry.
                var credit = Credit.Get(_creditID);

                Logger.Info(string.Format("DeleteItemFromCredit:sourceRecordID:{0},creditID:{1}", _sourceRecordID, credit.CreditID));

                if (_returnType.Equals("Core") ||
                    _returnType.Equals("Warranty"))
                {
                    // A statement-bound adjustment aborts here, before the return record or the
                    // credit is touched.
                    if (!DeleteAdjustment(credit.CreditID))
                    {
                        return;
                    }
                }
                // The return record is unlinked first by nulling both IDs, and the credit is
                // deleted only when its return type was recognised.
                if (UpdateInventoryReturnTypeTable(_returnType, _sourceRecordID, null, null, credit.ActualCredit))
                {
                    credit.Delete();
                    credit.Save();
                }
            }
        }

        /// <summary>
        /// Applies an invoice's credits to the accounts the money came from: purchase order
        /// accounts for a purchase order invoice without a credit card, or credit card accounts and
        /// their budgets for a card invoice without a purchase order.
        /// </summary>
        [Serializable]
        class UpdatePurchaseOrderAccountOrBudgetCommand : CommandBase<UpdatePurchaseOrderAccountOrBudgetCommand>
        {
            private readonly InvoiceInfo _invoiceInfo;
            public UpdatePurchaseOrderAccountOrBudgetCommand(InvoiceInfo invoiceInfo) 
            {
                 _invoiceInfo = invoiceInfo;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                bool isPOCreditAccountUpdated = false;
                if (_invoiceInfo.PurchaseOrderID != null)
                {
                    if (_invoiceInfo.CreditCardID == null)
                    {
                        // Credits are summed per purchase order account, so credits of 10 and 15
                        // on one account and 5 on another give UpdateExpended(25) and
                        // UpdateExpended(5).
                        var creditListGroupedBypurchaseOrderAccountID = from credit in CreditInfoList.GetInfoList(_invoiceInfo.InvoiceID) group credit by credit.PurchaseOrderAccountID
                                                                        into credit select new {
                                                                                                     PurchaseOrderAccountID = credit.Key, 
                                                                                                     ActualCredit = credit.Sum(creditInfo => creditInfo.ActualCredit)
                                                                                               };
                        var purchaseOrderAccountList = PurchaseOrderAccountList.NewPurchaseOrderAccountList();

                        foreach (var credit in creditListGroupedBypurchaseOrderAccountID)
                        {
                            var oldPurchaseOrderAccount = PurchaseOrderAccount.GetChild(Convert.ToInt32(credit.PurchaseOrderAccountID));

                            oldPurchaseOrderAccount.UpdateExpended(credit.ActualCredit);
                            purchaseOrderAccountList.Add(oldPurchaseOrderAccount);

                        }
                        // All updated accounts are saved as one list.
                        purchaseOrderAccountList.Save();
                        isPOCreditAccountUpdated = true;
                    }
                }
                else if (_invoiceInfo.CreditCardID != null)
                {
                    if (_invoiceInfo.PurchaseOrderID == null)
                    {
                        // Card credits are summed per credit card account, and the same sum is
                        // applied to that account's expended amount and to its budget's
                        // encumbrances.
                        var creditListGroupedBycreditCardAccountID = from credit in CreditInfoList.GetInfoList(_invoiceInfo.InvoiceID) group credit by credit.CreditCardAccountID
                                                                        into credit select new {
                                                                                                    CreditCardAccountID =  credit.Key, 
                                                                                                    ActualCredit = credit.Sum(creditInfo => creditInfo.ActualCredit)
                                                                                                };
                        var creditCardAccountList = CreditCardAccountList.NewCreditCardAccountList();
                        var budgetList = BudgetList.NewBudgetList();
                        foreach (var credit in creditListGroupedBycreditCardAccountID)
                        {
                            var oldCreditcardAccount = CreditCardAccount.GetChild(Convert.ToInt32(credit.CreditCardAccountID));
                            oldCreditcardAccount.UpdateExpended(credit.ActualCredit);
                            creditCardAccountList.Add(oldCreditcardAccount);

                            var oldBudget = Budget.GetChild(oldCreditcardAccount.BudgetID);
                            oldBudget.UpdateEncumbrances(credit.ActualCredit);
                            budgetList.Add(oldBudget);
                        }
                        creditCardAccountList.Save();
                        budgetList.Save();
                        isPOCreditAccountUpdated = true;
                    }
                }
                // Only when accounts were updated is the invoice set to the partially received
                // status.
                if (isPOCreditAccountUpdated)
                {
                    var invoice = Invoice.GetInvoice(_invoiceInfo.InvoiceID, true);
                    invoice.OrderReceiveStatusID = IXLATOOrderReceiveStatusInfo.GetInfo(OrderReceiveStatus.PartiallyReceive.ToString()).OrderReceiveStatusID;
                    invoice.Save();
                }
            }
        }

        /// <summary>
        /// Renames a part's number and storeroom and updates the transfers and vendor part numbers
        /// that refer to it, all in one transaction.
        /// </summary>
        [Serializable]

        class ReassignPartNumberStoreroomCommand : CommandBase<ReassignPartNumberStoreroomCommand>
        {

            private readonly int _partID;
            private readonly string _newPartNumber;
            private readonly string _newStoreroom;
            private readonly string _originalPartNumber;



            public ReassignPartNumberStoreroomCommand(int partID, string newPartNumber, string newStoreroom, string originalPartNumber)
            {
                _partID = partID;
                _newPartNumber = newPartNumber;
                _newStoreroom = newStoreroom;
                _originalPartNumber = originalPartNumber;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The part itself is updated first, through its own static method.
                Part.Part.ReassignPartNumberStoreroom(_partID, _newPartNumber, _newStoreroom);

                var partTransferList = PartTransferList.GetList(_partID);
                if (partTransferList.Count > 0)
                {//update from,to part number and from, to storeroom
                    // Transfers out of this part get the new source storeroom and outgoing part
                    // number.
                    List<PartTransfer> partTransfers = (from partTransfer in partTransferList
                                                        select partTransfer
                                                          into filteredPartTransfers
                                                          where (filteredPartTransfers.FromPartID == _partID)
                                                          select filteredPartTransfers).ToList();

                    foreach (var partTransfer in partTransfers)
                    {
                        partTransfer.FromStoreroom = _newStoreroom;
                        partTransfer.TransferOutPartNumber = _newPartNumber;
                    }
                    // Transfers into this part get the new destination storeroom and incoming part
                    // number; a transfer from and to the same part receives both updates.
                    partTransfers = (from partTransfer in partTransferList
                                     select partTransfer
                                     into filteredPartTransfers
                                     where (filteredPartTransfers.ToPartID == _partID)
                                     select filteredPartTransfers).ToList();

                    foreach (var partTransfer in partTransfers)
                    {
                        partTransfer.ToStoreroom = _newStoreroom;
                        partTransfer.TransferInPartNumber = _newPartNumber;
                    }

                    partTransferList.Save();
                }

                var vendorPartNumberList = VendorPartList.GetVendorPartList(_partID);

                // Vendor part numbers are renamed only when none of them already equals the new
                // number, so this rename does not create a second entry with that number.
                if ((from vendorpartNumber in vendorPartNumberList
                     select vendorpartNumber
                      into filteredvendorPartNumbers
                     where (filteredvendorPartNumbers.VendorPartNumber.Equals(_newPartNumber))
                     select filteredvendorPartNumbers).ToList().Count == 0)
                {
                    foreach (var vendorPartNumber in vendorPartNumberList)
                    {
                        // Only entries equal to the original part number are renamed, and each is
                        // flagged IsBeingMerged.
                        if (vendorPartNumber.VendorPartNumber.Equals(_originalPartNumber))
                        {
                            vendorPartNumber.VendorPartNumber = _newPartNumber;
                            vendorPartNumber.IsBeingMerged = true;
                        }
                    }
                }

                // Update runs whether or not any entry was renamed.
                vendorPartNumberList.Update();
            }
        }

        /// <summary>
        /// Saves a user and its person in one transaction and then clears their cache entries.
        /// </summary>
        [Serializable]
        class UpdateUserProfileCommand : CommandBase<UpdateUserProfileCommand>
        {
            public Person Person
            {
                get { return ReadProperty(PersonProperty); }
            }

            public User User
            {
                get { return ReadProperty(UserProperty); }
            }

            private static readonly PropertyInfo<Person> PersonProperty = RegisterProperty<Person>(c => c.Person);
            private static readonly PropertyInfo<User> UserProperty = RegisterProperty<User>(c => c.User);

            public UpdateUserProfileCommand(Person person, User user)
            {
                LoadProperty(PersonProperty, person);
                LoadProperty(UserProperty, user);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The user is saved before the person; the IDs passed to ClearCache come from the
                // objects handed in, not from the copies Save returns.
                User.Save();
                Person.Save();
                ClearCache(Person.PersonID, User.UserID);
            }
        }

        /// <summary>
        /// Merges one part into another: loads the merged part, runs UpdateTransaction for its
        /// transactions and cost carry-over, and saves a snapshot of it as history.
        /// </summary>
        [Serializable]
        class MergePartCommand : CommandBase<MergePartCommand>
        {
            public PartMerge PartMerge
            {
                get { return ReadProperty(PartMergeProperty); }
            }

            private static readonly PropertyInfo<PartMerge> PartMergeProperty = RegisterProperty<PartMerge>(c => c.PartMerge);

            public MergePartCommand(PartMerge partMerge)
            {
                LoadProperty(PartMergeProperty, partMerge);
            }
            private bool _result;

            public bool Result
            {
                get
                {
                    return _result;
                }
            }

            /// <summary>
            /// Runs under GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT with an unspecified isolation
            /// level.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.DEFAULT_TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
            {
                // The part is loaded before UpdateTransaction, so the snapshot saved afterwards
                // reflects it as it was before the merge.
                var part = Part.Part.Get(PartMerge.MergedPartDetailID);
                UpdateTransaction(PartMerge);
                SaveMergedPartDetailHistory(part, PartMerge);
                // Reached only when every step above completed without an exception.
                _result = true;
            }
        }

        /// <summary>
        /// Runs the stored procedure that reassigns a merged part's ID to the part it merges into.
        /// </summary>
        [Serializable]
        class UpdateMergePartPartIDCommand : CommandBase<UpdateMergePartPartIDCommand>
        {
            public int ToBeMergedPartID
            {
                get { return ReadProperty(ToBeMergedPartIDProperty); }
            }

            public int MergeIntoPartID
            {
                get { return ReadProperty(MergeIntoPartIDProperty); }
            }

            private static readonly PropertyInfo<int> ToBeMergedPartIDProperty = RegisterProperty<int>(c => c.ToBeMergedPartID);
            private static readonly PropertyInfo<int> MergeIntoPartIDProperty = RegisterProperty<int>(c => c.MergeIntoPartID);

            public UpdateMergePartPartIDCommand(int ToBeMergedPartID, int MergeIntoPartID)
            {
                LoadProperty(ToBeMergedPartIDProperty, ToBeMergedPartID);
                LoadProperty(MergeIntoPartIDProperty, MergeIntoPartID);
            }

            /// <summary>
            /// Both the transaction and the command allow 60 seconds.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, 60)]
            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Inventory.MergePartUpdate"))
                    {
                        cm.CommandTimeout = 60;
                        cm.Parameters.Add(cn.CreateParameter("@p_ToBeMergedPartID", ReadProperty(ToBeMergedPartIDProperty)));
                        cm.Parameters.Add(cn.CreateParameter("@p_MergeIntoPartID", ReadProperty(MergeIntoPartIDProperty)));
                        // The affected row count goes to the row check together with the
                        // transaction-update message.
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(true), false, ExceptionResources.TransactionUpdate, this);
                    }
                }
            }
        }

        /// <summary>
        /// Checks through a stored procedure whether a part has any inventory transaction.
        /// </summary>
        [Serializable]
        class PartTransactionExistsCommand : CommandBase<PartTransactionExistsCommand>
        {
            private readonly int _partID;
            private bool _isPartTransactionIDExists;

            public bool IsPartTransactionIDExists
            {
                get { return _isPartTransactionIDExists; }
            }

            public PartTransactionExistsCommand(int partID)
            {
                _partID = partID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Inventory.TransactionIsExists"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_PartID", _partID));
                        // Any non-null scalar counts as existing.
                        _isPartTransactionIDExists = !Equals(cm.ExecuteScalar(), null);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes a warranty claim after detaching its repairs and removing its notes and
        /// attachments, in one transaction.
        /// </summary>
        [Serializable]

        class DeleteWarrantyClaimCommand : CommandBase<DeleteWarrantyClaimCommand>
        {
            private readonly int _warrantyClaimID;

            public DeleteWarrantyClaimCommand(int warrantyClaimID)
            {
                _warrantyClaimID = warrantyClaimID;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                var repairList = RepairList.GetRepairList(_warrantyClaimID);

                // Repairs are detached first, so none still points at the claim when it is
                // deleted.
                foreach (var repair in repairList)
                {
                    repair.WarrantyClaimID = null;
                }
                repairList.Save();

                WarrantyClaimNote.DeleteWarrantyClaimNote(_warrantyClaimID);

                WarrantyClaimAttachment.DeleteWarrantyClaimAttachment(_warrantyClaimID);

                // The claim itself is deleted last, after its notes and attachments.
                var warrantyClaimInfo = WarrantyClaim.Get(_warrantyClaimID);
                warrantyClaimInfo.Delete();
                warrantyClaimInfo.Save();

            }
        }

        /// <summary>
        /// Saves a new warranty claim and assigns a repair to it, returning the claim's generated
        /// ID.
        /// </summary>
        [Serializable]
        class AddRepairToNewWarrantyClaimCommand : CommandBase<AddRepairToNewWarrantyClaimCommand>
        {
            public WarrantyClaim WarrantyClaim
            {
                get
                {
                    return ReadProperty(WarrantyClaimProperty);
                }
            }

            public Repair Repair
            {
                get { return ReadProperty(RepairProperty); }
            }

            private static readonly PropertyInfo<WarrantyClaim> WarrantyClaimProperty = RegisterProperty<WarrantyClaim>(c => c.WarrantyClaim);
            private static readonly PropertyInfo<Repair> RepairProperty = RegisterProperty<Repair>(c => c.Repair);

            private int _result;
            public int Result
            {
                get { return _result; }
            }


            public AddRepairToNewWarrantyClaimCommand(WarrantyClaim warrantyClaim, Repair repair)
            {
                LoadProperty(WarrantyClaimProperty, warrantyClaim);
                LoadProperty(RepairProperty, repair);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The claim must be saved first because the repair needs the ID generated for it.
                var warrantyClaimID = WarrantyClaim.Save().WarrantyClaimID;
                Repair.WarrantyClaimID = warrantyClaimID;
                Repair.Save();

                _result = warrantyClaimID;

            }
        }

        /// <summary>
        /// Zeroes QtyLeft on a part's in-transactions and returns a copy of them taken beforehand.
        /// </summary>
        [Serializable]

        class AdjustDownQuanityCommand : CommandBase<AdjustDownQuanityCommand>
        {
            private readonly int _partID;

            public AdjustDownQuanityCommand(int partID)
            {
                _partID = partID;
            }

            public TransactionList TransactionList
            {
                get { return ReadProperty(TransactionListProperty); }
            }

            private static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(c => c.TransactionList);

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The costing method comes from the CostingMethod setting and decides which
                // in-transactions are loaded.
                var costingMethodType = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                var transactionList = TransactionList.GetInTransactionList(_partID, costingMethodType);

                // The copy is taken before zeroing, so it keeps the original QtyLeft values for
                // AdjustUpQuantity.
                var transactionListToReturn = transactionList.Clone();

                foreach (var transaction in transactionList)
                {
                    transaction.QtyLeft = 0;
                }
                transactionList.Save();

                // The pre-zeroing copy, not the saved list, is what TransactionList returns.
                LoadProperty(TransactionListProperty, transactionListToReturn);

            }
        }

        /// <summary>
        /// Restores QtyLeft on in-transactions from a list such as the one AdjustDownQuanity
        /// returned.
        /// </summary>
        [Serializable]

        class AdjustUpQuantityCommand : CommandBase<AdjustUpQuantityCommand>
        {
            public TransactionList TransactionList
            {
                get { return ReadProperty(TransactionListProperty); }
            }

            private static readonly PropertyInfo<TransactionList> TransactionListProperty = RegisterProperty<TransactionList>(c => c.TransactionList);

            public AdjustUpQuantityCommand(TransactionList transactionList)
            {
                LoadProperty(TransactionListProperty, transactionList);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                var qtyLeftOriginal = 0M;
                foreach (var transaction in TransactionList)
                {
                    // Entries with no quantity left are skipped and not rewritten.
                    if (transaction.QtyLeft != 0)
                    {
                        qtyLeftOriginal = transaction.QtyLeft;
                        // Setting zero and then the original value changes the property twice, so
                        // an entry that looks unchanged is marked modified and its QtyLeft is
                        // written on Save.
                        transaction.QtyLeft = 0;
                        transaction.QtyLeft = qtyLeftOriginal;
                    }
                }
                TransactionList.Save();

            }
        }

        /// <summary>
        /// Saves an accounting adjustment together with a purchase order account.
        /// </summary>
        [Serializable]

        class AddAccountingAdjustmentCommand : CommandBase<AddAccountingAdjustmentCommand>
        {
            public Adjustment Adjustment
            {
                get { return ReadProperty(AdjustmentProperty); }
            }

            public PurchaseOrderAccount PurchaseOrderAccount
            {
                get { return ReadProperty(PurchaseOrderAccountProperty); }
            }

            private static readonly PropertyInfo<Adjustment> AdjustmentProperty = RegisterProperty<Adjustment>(c => c.Adjustment);
            private static readonly PropertyInfo<PurchaseOrderAccount> PurchaseOrderAccountProperty = RegisterProperty<PurchaseOrderAccount>(c => c.PurchaseOrderAccount);


            public AddAccountingAdjustmentCommand(Adjustment adjustment, PurchaseOrderAccount purchaseOrderAccount)
            {
                LoadProperty(AdjustmentProperty, adjustment);
                LoadProperty(PurchaseOrderAccountProperty, purchaseOrderAccount);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                Adjustment.Save();
                PurchaseOrderAccount.Save();
            }
        }

        /// <summary>
        /// Records a part price adjustment according to the configured costing method and reports
        /// true on completion.
        /// </summary>
        [Serializable]

        class AdjustPartPriceCommand : CommandBase<AdjustPartPriceCommand>
        {

            public AdjustPartPriceCommand(PartPriceAdjustmentCriteria partPriceAdjustmentCriteria)
            {
                LoadProperty(PartPriceAdjustmentCriteriaProperty, partPriceAdjustmentCriteria);
            }

            public PartPriceAdjustmentCriteria PartPriceAdjustmentCriteria
            {
                get { return ReadProperty(PartPriceAdjustmentCriteriaProperty); }
            }

            private static readonly PropertyInfo<PartPriceAdjustmentCriteria> PartPriceAdjustmentCriteriaProperty = RegisterProperty<PartPriceAdjustmentCriteria>(c => c.PartPriceAdjustmentCriteria);

            private bool _result;

            public bool Result
            {
                get
                {
                    return _result;
                }
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // One timestamp is taken up front, so every record created by this run shares the
                // same CreatedDate.
                var currentDateTime = DateTime.Now;
                try
                {
                    var costingMethod = (CostingMethodType)Convert.ToInt32(ApplicationSettingsInfo.GetInfo(ApplicationSetting.CostingMethod).Value);

                    if (costingMethod == CostingMethodType.MovingAverage)
                    {
                        SavePriceAdjustmentForMA(PartPriceAdjustmentCriteria, currentDateTime);
                    }
                    else if (costingMethod == CostingMethodType.FirstInFirstOut)
                    {
                        SavePriceAdjustmentForFIFO(PartPriceAdjustmentCriteria, currentDateTime);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }

                // Reached only when saving succeeded, since the catch above rethrows.
                _result = true;
            }
        }

        /// <summary>
        /// Saves application settings and aligns the budget year, account, organization and budget
        /// with the financial account validation override.
        /// </summary>
        [Serializable]
        class UpdateAccountSettingsCommand : CommandBase<UpdateAccountSettingsCommand>
        {
            private readonly ApplicationSettingsList _applicationSettingsList;

            public UpdateAccountSettingsCommand(ApplicationSettingsList applicationSettingsList)
            {
                _applicationSettingsList = applicationSettingsList;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                var isAccountValid = false;
                int budgetYearId;
                int accountId;
                int organizationId;
                var appSettings = _applicationSettingsList.FirstOrDefault(setting => setting.Setting.Equals(ApplicationSetting.OverrideFinancialAccountValidation.ToString(), StringComparison.CurrentCultureIgnoreCase));
                // Acts only when the override setting is present and savable; an unparsable value
                // leaves isAccountValid false, which closes or obsoletes everything below.
                if (appSettings != null && appSettings.IsSavable)
                {
                    bool.TryParse(appSettings.Value, out isAccountValid);

                    appSettings = _applicationSettingsList.FirstOrDefault(setting => setting.Setting.Equals(ApplicationSetting.BudgetYear.ToString(), StringComparison.CurrentCultureIgnoreCase));
                    if (appSettings != null)
                    {
                        if (int.TryParse(appSettings.Value, out budgetYearId))
                        {
                            var tlBudgetYear = TLBudgetYear.Get(budgetYearId);
                            // Example: override true gives IsObsolete false here, an Active
                            // account, an organization that is not obsolete and an Active budget;
                            // false reverses all four.
                            tlBudgetYear.IsObsolete = (!isAccountValid);
                            tlBudgetYear.Save();
                        }
                    }
                    appSettings = _applicationSettingsList.FirstOrDefault(setting => setting.Setting.Equals(ApplicationSetting.Account.ToString(), StringComparison.CurrentCultureIgnoreCase));
                    if (appSettings != null)
                    {
                        if (int.TryParse(appSettings.Value, out accountId))
                        {
                            var account = Account.Get(accountId);
                            if (!isAccountValid)
                            {
                                var accountStatus = TLAccountStatusInfo.GetInfo(AccountStatus.Closed.ToString());
                                account.AccountStatusID = accountStatus.AccountStatusID;
                            }
                            else
                            {
                                var accountStatus = TLAccountStatusInfo.GetInfo(AccountStatus.Active.ToString());
                                account.AccountStatusID = accountStatus.AccountStatusID;
                            }
                            account.Save();
                        }
                    }
                    appSettings = _applicationSettingsList.FirstOrDefault(setting => setting.Setting.Equals(ApplicationSetting.Organization.ToString(), StringComparison.CurrentCultureIgnoreCase));
                    if (appSettings != null)
                    {
                        var tlOrga = TLOrganization.Get(appSettings.Value);
                        tlOrga.IsObsolete = (!isAccountValid);
                        tlOrga.Save();
                    }
                    appSettings = _applicationSettingsList.FirstOrDefault(setting => setting.Setting.Equals(ApplicationSetting.BudgetNumber.ToString(), StringComparison.CurrentCultureIgnoreCase));
                    // This setting is read without a null check, so the list must contain a
                    // BudgetNumber setting whenever this branch runs; the parsed value, held in
                    // organizationId, is the Budget ID that is loaded.
                    if (int.TryParse(appSettings.Value, out organizationId))
                    {
                        var budget = Budget.Get(organizationId);
                        if (!isAccountValid)
                        {
                            budget.BudgetStatus = "Closed";
                        }
                        else
                        {
                            budget.BudgetStatus = "Active";
                        }
                        budget.Save();
                    }
                }

                // The settings are saved in every case, after any account changes.
                _applicationSettingsList.Save();
            }
        }

        /// <summary>
        /// Counts incoming assets for a serial number through a stored procedure.
        /// </summary>
        [Serializable]

        class IncomingAssetsCountCommand : CommandBase<IncomingAssetsCountCommand>
        {
            public string SerialNumber
            {
                get { return ReadProperty(SerialNumberProperty); }
            }

            public int Result
            {
                get
                {
                    return ReadProperty(ResultProperty);
                }
            }

            private static readonly PropertyInfo<string> SerialNumberProperty = RegisterProperty<string>(c => c.SerialNumber);
            private static readonly PropertyInfo<int> ResultProperty = RegisterProperty<int>(c => c.Result);

            public IncomingAssetsCountCommand(string SerialNumber)
            {
                LoadProperty(SerialNumberProperty, SerialNumber);
            }

            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "[faster].[IncomingAssetCountGet]"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_SerialNumber", ReadProperty(SerialNumberProperty)));
                        object result = cm.ExecuteScalar();

                        // A null result leaves Result at the int default of 0.
                        if (result != null)
                        {
                            LoadProperty(ResultProperty, Convert.ToInt32(result));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves a new purchase order and then its account lines with the generated
        /// PurchaseOrderID.
        /// </summary>
        [Serializable]

        class AddPurchaseOrderAndBudgetLineItemCommand : CommandBase<AddPurchaseOrderAndBudgetLineItemCommand>
        {
            public VendorPurchaseOrder VendorPurchaseOrder
            {
                get { return ReadProperty(VendorPurchaseOrderProperty); }
                private set { LoadProperty(VendorPurchaseOrderProperty, value); }
            }

            public PurchaseOrderAccountList PurchaseOrderAccountList
            {
                get { return ReadProperty(PurchaseOrderAccountListProperty); }
                private set { LoadProperty(PurchaseOrderAccountListProperty, value); }
            }

            private static readonly PropertyInfo<VendorPurchaseOrder> VendorPurchaseOrderProperty = RegisterProperty<VendorPurchaseOrder>(c => c.VendorPurchaseOrder);
            private static readonly PropertyInfo<PurchaseOrderAccountList> PurchaseOrderAccountListProperty = RegisterProperty<PurchaseOrderAccountList>(c => c.PurchaseOrderAccountList);

            public AddPurchaseOrderAndBudgetLineItemCommand(VendorPurchaseOrder vendorPurchaseOrder, List<PurchaseOrderAccount> purchaseOrderAccountList)
            {
                LoadProperty(VendorPurchaseOrderProperty, vendorPurchaseOrder);
                // The caller's plain list is copied into a new PurchaseOrderAccountList so the
                // lines can be saved as one business list.
                LoadProperty(PurchaseOrderAccountListProperty, PurchaseOrderAccountList.NewPurchaseOrderAccountList());
                foreach (var purchaseOrderAccount in purchaseOrderAccountList)
                {
                    PurchaseOrderAccountList.Add(purchaseOrderAccount);
                }              
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The saved copy replaces the property, so its generated PurchaseOrderID is
                // available to the lines.
                VendorPurchaseOrder = VendorPurchaseOrder.Save();

                foreach (var purchaseOrderAccount in PurchaseOrderAccountList)
                {
                    purchaseOrderAccount.PurchaseOrderID = VendorPurchaseOrder.PurchaseOrderID;
                }

                // An empty list is not saved.
                if (PurchaseOrderAccountList.Count > 0)
                {
                    PurchaseOrderAccountList.Save();
                }
            }

        }

        /// <summary>
        /// Saves alert code mappings, then the repair mapping and alert lookup when present, in one
        /// transaction.
        /// </summary>
        [Serializable]

        class DeleteAlertMappingsCommand : CommandBase<DeleteAlertMappingsCommand>
        {
            public AlertLookup AlertLookup
            {
                get { return ReadProperty(AlertLookupProperty); }
                set { LoadProperty(AlertLookupProperty, value); }
            }

            public AlertRepairMapping AlertRepairMapping
            {
                get { return ReadProperty(AlertRepairMappingProperty); }
                set { LoadProperty(AlertRepairMappingProperty, value); }
            }

            public AlertCodeMappingList AlertCodeMappingList
            {
                get { return ReadProperty(AlertCodeMappingListProperty); }
                set { LoadProperty(AlertCodeMappingListProperty, value); }
            }

            private static readonly PropertyInfo<AlertLookup> AlertLookupProperty = RegisterProperty<AlertLookup>(c => c.AlertLookup);
            private static readonly PropertyInfo<AlertRepairMapping> AlertRepairMappingProperty = RegisterProperty<AlertRepairMapping>(c => c.AlertRepairMapping);
            private static readonly PropertyInfo<AlertCodeMappingList> AlertCodeMappingListProperty = RegisterProperty<AlertCodeMappingList>(c => c.AlertCodeMappingList);

            public DeleteAlertMappingsCommand(AlertLookup alertLookup, AlertRepairMapping alertRepairMapping, AlertCodeMappingList alertCodeMappingList)
            {
                LoadProperty(AlertLookupProperty, alertLookup);
                LoadProperty(AlertRepairMappingProperty, alertRepairMapping);
                LoadProperty(AlertCodeMappingListProperty, alertCodeMappingList);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The code mapping list is saved without a null check and therefore must be
                // supplied.
                AlertCodeMappingList.Save();

                if (AlertRepairMapping != null)
                {
                    AlertRepairMapping.Save();
                }

                if (AlertLookup != null)
                {
                    AlertLookup.Save();
                }
            }

        }

        /// <summary>
        /// Checks through a stored procedure for a pending repair that matches the criteria.
        /// </summary>
        [Serializable]

        class AssetPendingRepairExistsCommand : CommandBase<AssetPendingRepairExistsCommand>
        {
            public PendingRepairCriteria Criteria
            {
                get { return ReadProperty(CriteriaProperty); }
            }

            public bool IsPendingRepairAssetExist
            {
                get { return ReadProperty(IsPendingRepairAssetExistProperty); }
            }

            private static readonly PropertyInfo<PendingRepairCriteria> CriteriaProperty = RegisterProperty<PendingRepairCriteria>(c => c.Criteria);
            private static readonly PropertyInfo<bool> IsPendingRepairAssetExistProperty = RegisterProperty<bool>(c => c.IsPendingRepairAssetExist);

            public AssetPendingRepairExistsCommand(PendingRepairCriteria criteria)
            {
                LoadProperty(CriteriaProperty, criteria);
            }

            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "Maint.PendingRepairGet"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_AssetID", Criteria.AssetID));
                        cm.Parameters.Add(cn.CreateParameter("@p_RepairReasonID", Criteria.RepairReasonID));
                        cm.Parameters.Add(cn.CreateParameter("@p_RepairGroupComponentActionID", Criteria.RepairGroupComponentActionID));
                        // IsCompleted is always false, so only repairs that are not completed are
                        // looked for.
                        cm.Parameters.Add(cn.CreateParameter("@p_IsCompleted", false));
                        LoadProperty(IsPendingRepairAssetExistProperty, !Equals(cm.ExecuteScalar(), null));
                    }
                }
            }
        }

        /// <summary>
        /// Runs any named stored procedure with arbitrary parameters and returns its result set,
        /// under a transaction whose timeout comes from a setting.
        /// </summary>
        [Serializable]
        class AutomateStoredProcedureExecutionCommand : CommandBase<AutomateStoredProcedureExecutionCommand>
        {
            public string StoredProcedureName
            {
                get { return ReadProperty(StoredProcedureNameProperty); }
                private set { LoadProperty(StoredProcedureNameProperty, value); }
            }

            public Dictionary<string, object> Parameters
            {
                get { return ReadProperty(ParametersProperty); }
                private set { LoadProperty(ParametersProperty, value); }
            }

            public DataTable DataTableToReturn
            {
                get { return ReadProperty(dataTableToReturnProperty); }
                set { LoadProperty(dataTableToReturnProperty, value); }
            }

            private static readonly PropertyInfo<string> StoredProcedureNameProperty = RegisterProperty<string>(c => c.StoredProcedureName);
            private static readonly PropertyInfo<Dictionary<string, object>> ParametersProperty = RegisterProperty<Dictionary<string, object>>(c => c.Parameters);
            private static readonly PropertyInfo<DataTable> dataTableToReturnProperty = RegisterProperty<DataTable>(c => c.DataTableToReturn);

            public AutomateStoredProcedureExecutionCommand(string storedProcedureName, Dictionary<string, object> parameters)
            {
                LoadProperty(StoredProcedureNameProperty, storedProcedureName);
                LoadProperty(ParametersProperty, parameters);
            }

            [Transactional(TransactionalTypes.EnterpriseServices)]
            protected override void DataPortal_Execute()
            {
                try
                {
                    var storedProcedureTimeout = 0;
                    // A missing or unparsable setting leaves the timeout at 0; the same value is
                    // used for the transaction scope and for the command.
                    int.TryParse(Function.ApplicationSettings(ApplicationSetting.MaintenanceScheduleJobStoredProcedureTimeoutInSeconds), out storedProcedureTimeout);

                    var transactionOption = new TransactionOptions();
                    transactionOption.IsolationLevel = System.Transactions.IsolationLevel.Unspecified;
                    transactionOption.Timeout = TimeSpan.FromSeconds(storedProcedureTimeout);
                    // A new DataTable is assigned on each run before the procedure executes.
                    DataTableToReturn = new DataTable();

                    using (var ts = new TransactionScope(TransactionScopeOption.Required, transactionOption))
                    {
                        using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                        {
                            using (var cm = cn.CreateCommand(CommandType.StoredProcedure, StoredProcedureName))
                            {

                                if (Parameters != null)
                                {
                                    foreach (var parameter in Parameters)
                                    {
                                        // Dictionary keys are used as parameter names exactly, so
                                        // they must carry any prefix the procedure expects;
                                        // casting the value to dynamic picks the CreateParameter
                                        // overload by the value's runtime type.
                                        cm.Parameters.Add(cn.CreateParameter(String.Format("{0}", parameter.Key), (dynamic)parameter.Value));
                                    }
                                }
                                cm.CommandTimeout = storedProcedureTimeout;

                                using (var rdr = new NullableDataReader(cm.ExecuteReader(true)))
                                {
                                    // Rows from the null-handling reader wrapper are loaded into
                                    // the returned table.
                                    this.DataTableToReturn.Load(rdr);
                                }
                            }
                        }

                        // Complete is reached only after the table is loaded; an exception
                        // disposes the scope uncompleted and rolls the work back.
                        ts.Complete();
                    }

                }
                catch (Exception ex)
                {
                    // Errors are logged and then rethrown to the caller.
                    Logger.Error(ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Saves a part request and processes an accompanying message in one transaction.
        /// </summary>
        [Serializable]


        class UpdatePartRequestCommand : CommandBase<UpdatePartRequestCommand>
        {
            private readonly PartRequest _partRequest;
            private readonly Message _message;


            public UpdatePartRequestCommand(PartRequest partRequest,
                                            Message message)
            {
                _partRequest = partRequest;
                _message = message;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _partRequest.Save();

                // Null messages and messages of type None or lower are ignored.
                if (_message != null && _message.MessageType > (int)MessageType.None)
                {
                    ProcessRequestMessage(_message);
                }
            }
        }

        /// <summary>
        /// Saves a parts issue, processes its message and saves an optional adjustment, in that
        /// order and in one transaction.
        /// </summary>
        [Serializable]

        class UpdatePartIssueCommand : CommandBase<UpdatePartIssueCommand>
        {
            private PartsIssue _partsIssue;
            private readonly Message _message;
            private readonly Adjustment _adjustment;

            public PartsIssue PartsIssue
            {
                get
                {
                    return _partsIssue;
                }
            }


            public UpdatePartIssueCommand(PartsIssue partsIssue,
                                           Message message, Adjustment adjustment)
            {
                _partsIssue = partsIssue;
                _message = message;
                _adjustment = adjustment;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The field is replaced by the saved copy, which the PartsIssue property returns
                // to the caller.
                _partsIssue = _partsIssue.Save();

                if (_message != null && _message.MessageType > (int)MessageType.None)
                {
                    ProcessRequestMessage(_message);
                }

                if (_adjustment != null)
                {
                    _adjustment.Save();
                }
            }
        }

        /// <summary>
        /// Saves a part request message and applies it: an outsourced message cancels the request,
        /// while fill and remove messages for a part change the fill quantity, write inventory
        /// transactions and recompute the request's status.
        /// </summary>
        [Serializable]

        class ProcessRequestMessageCommand : CommandBase<ProcessRequestMessageCommand>
        {
            private Message _message;
            public ProcessRequestMessageCommand(Message message)
            {
                _message = message;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                // The message is saved first; an exception later in this method rolls that save
                // back with the rest of the transaction.
                _message = _message.Save();

                if (_message.MessageType == (int)MessageType.OutSourced)
                {
                    // For these messages, ReferenceID is the part request ID.
                    var partRequest = PartRequest.GetPartRequest(_message.ReferenceID);
                    partRequest.RequestPartStatusID = (int)RequestPartStatus.Cancelled;
                    partRequest.Save();
                }
                else if (_message.PartID > 0)
                {
                    PartFill partFill = null;
                    // The total is read before this message is applied and is adjusted below by
                    // its fill quantity.
                    var totalFillQty = PartFillInfo.GetTotalFillQty(_message.ReferenceID); //PartRequestID                    
                    var partRequest = PartRequest.GetPartRequest(_message.ReferenceID);

                    // An existing fill for this request and part is reused; otherwise a new one is
                    // started with the part's storeroom.
                    if (PartFillInfo.IsPartFillExist(_message.ReferenceID, _message.PartID))
                    {
                        partFill = PartFill.Get(_message.ReferenceID, _message.PartID);
                    }

                    if (partFill == null)
                    {
                        partFill = PartFill.NewPartFill();
                        partFill.PartRequestID = _message.ReferenceID;
                        partFill.PartID = _message.PartID;
                        partFill.Storeroom = PartInfo.Get(_message.PartID).Storeroom;
                    }

                    if (_message.MessageType == (int)MessageType.Fill)
                    {
                        // Adds this fill to the running total, for example 4 filled before plus 6
                        // now gives 10.
                        totalFillQty = totalFillQty + _message.FillQty;
                        if (!_message.IsOutSourced)
                        {
                            var costingInfo = ApplicationSettingsInfo.GetCostingInfo();
                            var costingMethod = Convert.ToInt32(costingInfo.Value);

                            // A non-outsourced fill may not push the total over the requested
                            // quantity or exceed the part's available stock under the current
                            // costing method; either case throws and rolls back.
                            if (totalFillQty > partRequest.RequestedQty ||
                                _message.FillQty > TransactionInfoList.GetAvailableQty(partFill.PartID, costingMethod))
                            {
                                throw new DataPortalException(String.Format(StringResources.InvalidFillQty, "Message"), this);
                            }
                        }

                        partFill.FillQty = partFill.FillQty + _message.FillQty;
                        // A fill always resets the fill status to New.
                        partFill.FillPartStatusID = (int)FillPartStatus.New;
                        partFill = partFill.Save();

                        if (_message.FillQty != decimal.Zero && !_message.IsOutSourced)
                        {
                            // Stock is drawn through a fill transaction only for a non-zero,
                            // non-outsourced fill, dated by the fill's ModifiedDate in UTC.
                            TransactionHelper.CreateInventoryFillTransaction(InventoryTransactionType.FillTransaction, partFill.PartID, partFill.PartFillID, _message.FillQty, partFill.ModifiedDate.ToUtc());
                        }
                    }
                    else if (_message.MessageType == (int)MessageType.Remove)
                    {
                        // Removal lowers both the running total and the fill, adds any issued
                        // quantity to the fill and marks it Partial.
                        totalFillQty = totalFillQty - _message.FillQty;
                        partFill.FillQty = partFill.FillQty - _message.FillQty;
                        if (_message.IssuedQty != decimal.Zero)
                        {
                            partFill.IssuedQty = partFill.IssuedQty + _message.IssuedQty;
                        }
                        partFill.FillPartStatusID = (int)FillPartStatus.Partial;
                        partFill = partFill.Save();


                        if (_message.FillQty != decimal.Zero && !_message.IsOutSourced)
                        {
                            // A non-zero, non-outsourced removal adjusts the fill transaction's
                            // quantity, passing the fill and fill-revert transaction types.
                            TransactionHelper.UpdateTransactionQty(partFill.PartFillID, partFill.PartID, _message.FillQty, InventoryTransactionType.FillTransaction, InventoryTransactionType.FillRevertTransaction, InventoryTransactionStatus.Remove, InventoryTransactionStatus.Issue, partFill.ModifiedDate.ToUtc());
                        }
                    }

                    // Status is picked in priority order: Issued when the stored plus this
                    // message's issued quantity equals the request, PartiallyIssued when some was
                    // issued before, then Filled, PartiallyFilled or Planned by the running fill
                    // total. Example: requested 10 with nothing issued gives Filled for a total of
                    // 10, PartiallyFilled for 7 and Planned for 0.
                    if (partRequest.IssuedQty + _message.IssuedQty == partRequest.RequestedQty)
                    {
                        partRequest.RequestPartStatusID = (int)RequestPartStatus.Issued;
                    }
                    else if (partRequest.IssuedQty > decimal.Zero)
                    {
                        partRequest.RequestPartStatusID = (int)RequestPartStatus.PartiallyIssued;
                    }
                    else if (totalFillQty > decimal.Zero && partRequest.RequestedQty == totalFillQty)
                    {
                        partRequest.RequestPartStatusID = (int)RequestPartStatus.Filled;
                    }
                    else if (totalFillQty > decimal.Zero)
                    {
                        partRequest.RequestPartStatusID = (int)RequestPartStatus.PartiallyFilled;
                    }
                    else
                    {
                        partRequest.RequestPartStatusID = (int)RequestPartStatus.Planned;
                    }
                    partRequest.Save();
                }
            }
        }

        /// <summary>
        /// Saves labor and an optional adjustment and, for a positive document ID, recalculates
        /// labor-based other costs, in one transaction.
        /// </summary>
        [Serializable]
        class UpdateLaborCommand : CommandBase<UpdateLaborCommand>
        {
            private readonly Labor _labor;
            private readonly Adjustment _adjustment;
            private readonly int _documentID;

            public UpdateLaborCommand(Labor labor, Adjustment adjustment, int documentID)
            {
                _labor = labor;
                _adjustment = adjustment;
                _documentID = documentID;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _labor.Save();

                if (_adjustment != null)
                {
                    _adjustment.Save();
                }

                // Recalculation runs after the labor save, so the labor totals it reads are taken
                // after this change.
                if(_documentID > 0)
                {
                    CalculateAndUpdateOtherCost(_documentID, OtherCostCategory.Labor);
                }
            }
        }

        /// <summary>
        /// Saves a return part issue and its optional adjustment in one transaction.
        /// </summary>
        [Serializable]
        class UpdateReturnPartIssueCommand : CommandBase<UpdateReturnPartIssueCommand>
        {
            private readonly ReturnPartIssue _returnPartIssue;
            private readonly Adjustment _adjustment;

            public UpdateReturnPartIssueCommand(ReturnPartIssue returnPartIssue, Adjustment adjustment)
            {
                _returnPartIssue = returnPartIssue;
                _adjustment = adjustment;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _returnPartIssue.Save();

                if (_adjustment != null)
                {
                    _adjustment.Save();
                }
            }
        }

        /// <summary>
        /// Saves a sublet and its optional adjustment in one transaction.
        /// </summary>
        [Serializable]
        class UpdateSubletCommand : CommandBase<UpdateSubletCommand>
        {
            private readonly Sublet _sublet;
            private readonly Adjustment _adjustment;

            public UpdateSubletCommand(Sublet sublet, Adjustment adjustment)
            {
                _sublet = sublet;
                _adjustment = adjustment;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _sublet.Save();

                if (_adjustment != null)
                {
                    _adjustment.Save();
                }
            }
        }

        /// <summary>
        /// Saves an other cost and, when it belongs to an asset, its adjustment.
        /// </summary>
        [Serializable]
        class UpdateOtherCostCommand : CommandBase<UpdateOtherCostCommand>
        {
            private readonly OtherCost _otherCost;
            private readonly Adjustment _adjustment;

            public UpdateOtherCostCommand(OtherCost otherCost, Adjustment adjustment)
            {
                _otherCost = otherCost;
                _adjustment = adjustment;
            }

            /// <summary>
            /// Runs with the TRANSACTION_TIMEOUT constant and an unspecified isolation level.
            /// </summary>
            [Transactional(TransactionalTypes.TransactionScope, TransactionIsolationLevel.Unspecified, GlobalConstants.TRANSACTION_TIMEOUT)]
            protected override void DataPortal_Execute()
            {
                _otherCost.Save();
                // A null adjustment, or one whose AssetID is null or not positive, is not saved,
                // which covers direct charges without an asset.
                if (_adjustment != null && _adjustment.AssetID > 0)
                {
                    _adjustment.Save();
                }
            }
        }

        /// <summary>
        /// Saves a direct charge parts issue and its optional adjustment, keeping the saved copy
        /// for the caller.
        /// </summary>
        [Serializable]
        class UpdateDirectChargePartsIssueCommand : CommandBase<UpdateDirectChargePartsIssueCommand>
        {
            private DirectChargePartsIssue _directChargePartsIssue;
            private readonly Adjustment _adjustment;

            public UpdateDirectChargePartsIssueCommand(DirectChargePartsIssue directChargePartsIssue, Adjustment adjustment)
            {
                _directChargePartsIssue = directChargePartsIssue;
                _adjustment = adjustment;
            }

            public DirectChargePartsIssue DirectChargePartsIssue
            {
                get
                {
                    return _directChargePartsIssue;
                }
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _directChargePartsIssue = _directChargePartsIssue.Save();

                if (_adjustment != null)
                {
                    _adjustment.Save();
                }
            }
        }


        /// <summary>
        /// Passes source and destination vendor and fuel site pump IDs to a stored procedure,
        /// without a Transactional attribute.
        /// </summary>
        [Serializable]
        class MergeFuelSiteDispenserCommand : CommandBase<MergeFuelSiteDispenserCommand>
        {
            public int SourceVendorID
            {
                get { return ReadProperty(SourceVendorIDProperty); }
                set { LoadProperty(SourceVendorIDProperty, value); }
            }

            public int DestinationVendorID
            {
                get { return ReadProperty(DestinationVendorIDProperty); }
                set { LoadProperty(DestinationVendorIDProperty, value); }
            }

            public int SourceVendorFuelSitePumpID
            {
                get { return ReadProperty(SourceVendorFuelSitePumpIDProperty); }
                set { LoadProperty(SourceVendorFuelSitePumpIDProperty, value); }
            }

            public int DestinationVendorFuelSitePumpID
            {
                get { return ReadProperty(DestinationVendorFuelSitePumpIDProperty); }
                set { LoadProperty(DestinationVendorFuelSitePumpIDProperty, value); }
            }

            public static readonly PropertyInfo<int> SourceVendorIDProperty = RegisterProperty<int>(c => c.SourceVendorID);
            public static readonly PropertyInfo<int> DestinationVendorIDProperty = RegisterProperty<int>(c => c.DestinationVendorID);
            public static readonly PropertyInfo<int> SourceVendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.SourceVendorFuelSitePumpID);
            public static readonly PropertyInfo<int> DestinationVendorFuelSitePumpIDProperty = RegisterProperty<int>(c => c.DestinationVendorFuelSitePumpID);

            public MergeFuelSiteDispenserCommand(int sourceVendorID, int destinationVendorID, int sourceVendorFuelSitePumpID, 
                                                 int destionationVendorFuelSitePumpID)
            {
                // The values go through the property setters, which load them into the registered
                // properties read when the parameters are built.
                SourceVendorID = sourceVendorID;
                DestinationVendorID = destinationVendorID;
                SourceVendorFuelSitePumpID = sourceVendorFuelSitePumpID;
                DestinationVendorFuelSitePumpID = destionationVendorFuelSitePumpID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "vendor.FuelSiteDispenserMapping"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_SourceVendorID", SourceVendorID));
                        cm.Parameters.Add(cn.CreateParameter("@p_DestinationVendorID", DestinationVendorID));
                        cm.Parameters.Add(cn.CreateParameter("@p_SourceVendorFuelSitePumpID", SourceVendorFuelSitePumpID));
                        cm.Parameters.Add(cn.CreateParameter("@p_DestinationVendorFuelSitePumpID", DestinationVendorFuelSitePumpID));
                        cm.ExecuteScalar();
                    }
                }
            }
        }

        /// <summary>
        /// Saves a report schedule and then its configuration in one transaction.
        /// </summary>
        [Serializable]

        class SaveExportAndScheduleCommand : CommandBase<SaveExportAndScheduleCommand>
        {
            private readonly ReportSchedule _reportSchedule;
            private readonly ReportConfiguration _reportConfiguration;

            public SaveExportAndScheduleCommand(ReportSchedule reportSchedule, ReportConfiguration reportConfiguration)
            {
                _reportSchedule = reportSchedule;
                _reportConfiguration = reportConfiguration;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                _reportSchedule.Save();
                _reportConfiguration.Save();
            }
        }

        /// <summary>
        /// Deletes a statement through a stored procedure, without a Transactional attribute.
        /// </summary>
        [Serializable]

        class DeleteStatementCommand : CommandBase<DeleteStatementCommand>
        {
            private readonly int _statementID;
            
            public DeleteStatementCommand(int statementID)
            {
                _statementID = statementID;
            }

            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "accounting.StatementDelete"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_StatementID", _statementID));
                        cm.CommandTimeout = 0;
                        //this should only occur when the statement was not deleted. so we throw an exception here
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(true), false, ExceptionResources.StatementDelete, this);
                    }
                }
            }
        }


        /// <summary>
        /// Sends an object's created and modified dates, and optionally its return dates, to the
        /// authorship update procedure after filling in missing modified dates.
        /// </summary>
        [Serializable]

        class UpdateAuthorshipCommand : CommandBase<UpdateAuthorshipCommand>
        {
            public string ObjectType
            {
                get
                {
                    return ReadProperty(ObjectTypeProperty);
                }
            }

            public int ObjectID
            {
                get
                {
                    return ReadProperty(ObjectIDProperty);
                }
            }

            public DateTime CreatedDate
            {
                get
                {
                    return ReadProperty(CreatedDateProperty);
                }
            }

            public DateTime ModifiedDate
            {
                get { return ReadProperty(ModifiedDateProperty); }
                private set { LoadProperty(ModifiedDateProperty, value); }
            }


            public DateTime ReturnCreatedDate
            {
                get { return ReadProperty(ReturnCreatedDateProperty); }
            }

            public DateTime ReturnModifiedDate
            {
                get { return ReadProperty(ReturnModifiedDateProperty); }
                private set { LoadProperty(ReturnModifiedDateProperty, value); }
            }

            public bool IsWithReturn
            {
                get
                {
                    return ReadProperty(IsWithReturnProperty);
                }
            }

            public int PartVarianceID
            {
                get
                {
                    return ReadProperty(PartVarianceIDProperty);
                }
            }
            
            public int PartPriceAdjustmentId
            {
                get
                {
                    return ReadProperty(PartPriceAdjustmentIdProperty);
                }
            }

            private static readonly PropertyInfo<string> ObjectTypeProperty = RegisterProperty<string>(c => c.ObjectType);
            private static readonly PropertyInfo<int> ObjectIDProperty = RegisterProperty<int>(c => c.ObjectID);
            private static readonly PropertyInfo<DateTime> CreatedDateProperty = RegisterProperty<DateTime>(c => c.CreatedDate);
            private static readonly PropertyInfo<DateTime> ModifiedDateProperty = RegisterProperty<DateTime>(c => c.ModifiedDate);
            private static readonly PropertyInfo<DateTime> ReturnCreatedDateProperty = RegisterProperty<DateTime>(c => c.ReturnCreatedDate);
            private static readonly PropertyInfo<DateTime> ReturnModifiedDateProperty = RegisterProperty<DateTime>(c => c.ReturnModifiedDate);
            private static readonly PropertyInfo<bool> IsWithReturnProperty = RegisterProperty<bool>(c => c.IsWithReturn);
            private static readonly PropertyInfo<int> PartVarianceIDProperty = RegisterProperty<int>(c => c.PartVarianceID);
            private static readonly PropertyInfo<int> PartPriceAdjustmentIdProperty = RegisterProperty<int>(c => c.PartPriceAdjustmentId);

            public UpdateAuthorshipCommand(string objectType, int objectID, DateTime createdDate, DateTime modifiedDate, DateTime returnCreatedDate, DateTime returnModifiedDate, bool isWithReturn, int partVarianceId, int partPriceAdjustmentId)
            {
                LoadProperty(ObjectTypeProperty, objectType);
                LoadProperty(ObjectIDProperty, objectID);
                LoadProperty(CreatedDateProperty, createdDate);
                LoadProperty(ModifiedDateProperty, modifiedDate);
                LoadProperty(ReturnCreatedDateProperty, returnCreatedDate);
                LoadProperty(ReturnModifiedDateProperty, returnModifiedDate);
                LoadProperty(IsWithReturnProperty, isWithReturn);
                LoadProperty(PartVarianceIDProperty, partVarianceId);
                LoadProperty(PartPriceAdjustmentIdProperty, partPriceAdjustmentId);
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                if (!AuthershipUpdateRequired())
                { 
                    return;
                }

                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "maint.AuthorshipUpdate"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_ObjectType", ReadProperty(ObjectTypeProperty)));
                        cm.Parameters.Add(cn.CreateParameter("@p_ObjectID", ReadProperty(ObjectIDProperty)));                       
                        cm.Parameters.Add(cn.CreateParameter("@p_CreatedDate", ReadProperty(CreatedDateProperty).ToUtc()));
                        cm.Parameters.Add(cn.CreateParameter("@p_ModifiedDate", ReadProperty(ModifiedDateProperty).ToUtc()));
                        // Return dates still at DateTime's default are sent as the current time in
                        // UTC; this happens whenever IsWithReturn is false and no return dates
                        // were given.
                        cm.Parameters.Add(cn.CreateParameter("@p_ReturnCreatedDate", ReturnCreatedDate == default(DateTime) ? DateTime.Now.ToUtc() : ReadProperty(ReturnCreatedDateProperty).ToUtc()));
                        cm.Parameters.Add(cn.CreateParameter("@p_ReturnModifiedDate", ReturnModifiedDate == default(DateTime) ? DateTime.Now.ToUtc() : ReadProperty(ReturnModifiedDateProperty).ToUtc()));
                        cm.Parameters.Add(cn.CreateParameter("@p_IsWithReturn", ReadProperty(IsWithReturnProperty)));
                        cm.Parameters.Add(cn.CreateParameter("@p_PartVarianceID", ReadProperty(PartVarianceIDProperty)));
                        cm.Parameters.Add(cn.CreateParameter("@p_PartPriceAdjustmentId", ReadProperty(PartPriceAdjustmentIdProperty)));
                        // The affected row count goes to the row check together with the
                        // transaction-update message.
                        Function.CheckRowsAffected(cm.ExecuteNonQuery(true), false, ExceptionResources.TransactionUpdate, this);
                    }
                }
            }

            /// <summary>
            /// Decides whether the update runs and fills in missing modified dates. Without return,
            /// a default CreatedDate skips the update and a default ModifiedDate becomes
            /// CreatedDate. With return, both created dates must be set and each missing modified
            /// date takes its created date. Example: IsWithReturn true, ReturnCreatedDate set and
            /// ReturnModifiedDate default gives ReturnModifiedDate equal to ReturnCreatedDate.
            /// </summary>
            private bool AuthershipUpdateRequired()
            {
                if (IsWithReturn)
                {
                    if (CreatedDate == new DateTime() || ReturnCreatedDate == new DateTime())
                    {
                        return false;
                    }

                    if (ModifiedDate == new DateTime())
                    {
                        ModifiedDate = CreatedDate;
                    }

                    if (ReturnModifiedDate == new DateTime())
                    {
                        ReturnModifiedDate = ReturnCreatedDate;
                    }

                    return true;
                }

                if (CreatedDate == new DateTime())
                {
                    return false;
                }

                if (ModifiedDate == new DateTime())
                {
                    ModifiedDate = CreatedDate;
                }

                return true;
            }
        }


        /// <summary>
        /// Deletes organization utilization records for an asset in a given year and month through
        /// a stored procedure, in a transaction.
        /// </summary>
        [Serializable]

        class DeleteOrgUtilizationCommand : CommandBase<DeleteOrgUtilizationCommand>
        {
            private readonly int _year;
            private readonly int _month;
            private readonly int _assetID;

            public DeleteOrgUtilizationCommand(int year, int month, int assetID)
            {
                _year = year;
                _month = month;
                _assetID = assetID;
            }

            [Transactional(TransactionalTypes.TransactionScope)]
            protected override void DataPortal_Execute()
            {
                using (var cn = ZennotiaConnectionManager.GetMultiTennantManager())
                {
                    using (var cm = cn.CreateCommand(CommandType.StoredProcedure, "asset.OrgUtilizationDelete"))
                    {
                        cm.Parameters.Add(cn.CreateParameter("@p_Year", _year));
                        cm.Parameters.Add(cn.CreateParameter("@p_Month", _month));
                        cm.Parameters.Add(cn.CreateParameter("@p_AssetID", _assetID));
                        // CommandTimeout is 0, and the row count is not checked, so deleting
                        // nothing is not an error.
                        cm.CommandTimeout = 0;
                        cm.ExecuteNonQuery(true);
                    }
                }
            }
        }

        #endregion
    }
}
