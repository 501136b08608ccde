/*
 * Drives inventory movements through the business objects against the shared test database and
 * checks what each one leaves behind in stock, cost, joined info and history. Every test builds
 * fresh parts with the statically imported ReceivedPart and reads stock back with OnHand. The
 * helpers NewTransfer, NewReturn, NewCoreReturn and NewWarrantyReturn save a new record and return
 * the object that Save gave back. Tests then reload that record by its ID, or load two copies of
 * it to show that the older copy is refused with the concurrency message.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Inventory movements (db/82_inventory.sql): a transfer between storerooms, a price
    /// adjustment, counts with their variances and the cyclical count, returns to vendors, cores
    /// returned for their deposits and parts returned under their warranty; the transfer
    /// search filters by storeroom. Each test makes its own parts, stocked with 5 @ 10.00 under FIFO.
    /// </summary>
    [Collection("Database")]
    public class InventoryTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this sign-in runs before every test.
        /// </summary>
        public InventoryTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// The quantity still available for the part under FIFO costing. Every stock assertion goes
        /// through this method, so all of them read the same FIFO view.
        /// </summary>
        private static decimal OnHand(int partID)
        {
            return TransactionInfoList.GetAvailableQty(partID, (int)CostingMethodType.FIFO);
        }

        /// <summary>
        /// Both sides of the transfer are filled from the two parts and the transfer starts as
        /// InProgress. The object that Save returns is handed back, and callers must keep working
        /// with it rather than with the object they built.
        /// </summary>
        private static PartTransfer NewTransfer(Part from, Part to, decimal qty)
        {
            var transfer = PartTransfer.NewPartTransfer();
            transfer.FromPartID = from.PartID;
            transfer.ToPartID = to.PartID;
            transfer.FromStoreroom = from.Storeroom;
            transfer.ToStoreroom = to.Storeroom;
            transfer.TransferOutPartNumber = from.PartNumber;
            transfer.TransferInPartNumber = to.PartNumber;
            transfer.PartTransferStatusID = (int)PartTransferStatus.InProgress;
            transfer.TransferOutDate = DateTime.Now;
            transfer.Qty = qty;
            return transfer.Save();
        }

        [Fact]
        public void TransferLeavesOneStoreroomAndIsAcceptedIntoTheOther()
        {
            // The sending part starts with 5 on hand. Passing 0m gives a receiving part with
            // nothing on hand, as the assertion on OnHand(to) shows.
            var from = ReceivedPart();
            var to = ReceivedPart("EST", 0m);
            var transfer = NewTransfer(from, to, 2m);
            // Saving the in-progress transfer already takes the stock out: 5 - 2 leaves 3. The
            // receiving part gets nothing until the transfer is accepted.
            Assert.Equal(3m, OnHand(from.PartID));
            Assert.Equal(0m, OnHand(to.PartID));

            // Acceptance works on a fresh load and needs three things: the IsAccept flag, the
            // Accepted status and a TransferInDate.
            var accepting = PartTransfer.Get(transfer.PartTransferID);
            Assert.Equal(2m, accepting.Qty);
            Assert.Equal("Wiper blade", accepting.PartName);
            accepting.IsAccept = true;
            accepting.PartTransferStatusID = (int)PartTransferStatus.Accepted;
            accepting.TransferInDate = DateTime.Now;
            accepting.Save();

            // The receiving part holds the 2 at the cost they left at.
            Assert.Equal(2m, OnHand(to.PartID));
            // The 2 units are costed at 10, the receive cost of the sending part's layer.
            Assert.Equal(10m, TransactionHelper.GetPartCost(to.PartID, 2).UnitCost);
            // Accepting the transfer takes nothing more from the sender. It stays at 3.
            Assert.Equal(3m, OnHand(from.PartID));
            Assert.Equal((int)PartTransferStatus.Accepted, PartTransfer.Get(transfer.PartTransferID).PartTransferStatusID);
        }

        [Fact]
        public void StaleTransferIsNotDeleted()
        {
            // Both copies below are loaded from the same saved state, so after the first one is
            // saved the second one is stale.
            var transfer = NewTransfer(ReceivedPart(), ReceivedPart("EST", 0m), 1m);
            var first = PartTransfer.Get(transfer.PartTransferID);
            var second = PartTransfer.Get(transfer.PartTransferID);
            first.TransferOutComment = "Left on the van";
            first.Save();

            // The stale copy is marked for deletion. Its save must fail the concurrency check
            // rather than remove the row.
            second.Delete();
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "PartTransfer"), ex.BusinessException.Message);
            // The row survives the refused delete and can still be loaded by its ID.
            Assert.Equal(transfer.PartTransferID, PartTransfer.Get(transfer.PartTransferID).PartTransferID);
        }

        [Fact]
        public void TransferIsDeletedFromTheObjectItsSaveGaveBack()
        {
            // Deleted right after its insert.
            var inserted = NewTransfer(ReceivedPart(), ReceivedPart("EST", 0m), 1m);
            // This deletes straight from the object that NewTransfer returned, with no reload in
            // between.
            inserted.Delete();
            inserted.Save();
            // Get with false is expected to return an object whose PartTransferID is 0 once the
            // row is gone.
            Assert.Equal(0, PartTransfer.Get(inserted.PartTransferID, false).PartTransferID);

            // Given a comment, saved, then deleted.
            var commented = NewTransfer(ReceivedPart(), ReceivedPart("EST", 0m), 1m);
            commented.TransferOutComment = "Left on the van";
            // The reassignment matters. Deleting through the object from before this save would
            // hit the concurrency refusal shown in StaleTransferIsNotDeleted.
            commented = commented.Save();
            commented.Delete();
            commented.Save();
            Assert.Equal(0, PartTransfer.Get(commented.PartTransferID, false).PartTransferID);
        }

        [Fact]
        public void TransferSearchByStoreroomFindsOnlyItsTransfers()
        {
            var fromParts = NewTransfer(ReceivedPart("PTS"), ReceivedPart("EST", 0m), 1m);
            var fromMain = NewTransfer(ReceivedPart("MSR"), ReceivedPart("EST", 0m), 1m);

            // Only the storeroom filter is set. Other rows in the shared database may also come
            // from PTS, so the checks look for membership, not a count.
            var found = PartTransferInfoList.GetInfoList("PTS", null, null, null, null, null, null, null, false);
            Assert.Contains(found, t => t.PartTransferID == fromParts.PartTransferID);
            Assert.DoesNotContain(found, t => t.PartTransferID == fromMain.PartTransferID);
            // Every result must come from PTS, not only the transfer made here.
            Assert.All(found, t => Assert.Equal("PTS", t.FromStoreroom));
        }

        [Fact]
        public void PriceAdjustmentRepricesTheLayer()
        {
            var part = ReceivedPart();
            // Single also asserts that the new part has exactly one stock receive transaction, its
            // only FIFO layer.
            var layer = TransactionInfoList.GetInfoList(part.PartID, 1, (int)InventoryTransactionType.StockReceive).Single();

            var adjustment = PartPriceAdjustment.NewPartPriceAdjustment();
            adjustment.PartID = part.PartID;
            adjustment.Qty = 5m;
            adjustment.OldUnitPrice = 10m;
            adjustment.NewUnitPrice = 12m;
            adjustment.PartPriceAdjustmentReasonID = 1;
            adjustment.AdditionalComments = "Vendor raised the price";
            adjustment.CreatedDate = DateTime.Now;
            // The adjustment points at that layer, so the layer is what gets repriced.
            adjustment.TransactionID = layer.TransactionID;
            adjustment.Save();

            // Repricing leaves the quantity alone, and the 5 units now cost 12 each instead of 10.
            Assert.Equal(5m, OnHand(part.PartID));
            Assert.Equal(12m, TransactionHelper.GetPartCost(part.PartID, 5).UnitCost);
            Assert.Equal("Vendor raised the price", PartPriceAdjustmentList.GetList(part.PartID).Single().AdditionalComments);
        }

        [Fact]
        public void ReversedTransferInTakesBackItsTransferIn()
        {
            var part = ReceivedPart();
            // The transaction is saved directly as an OUT of 2 of type ReceivedReverse.
            var reversal = Transaction.NewTransaction();
            reversal.InventoryTransactionTypeID = (int)InventoryTransactionType.ReceivedReverse;
            reversal.PartID = part.PartID;
            reversal.Qty = 2m;
            reversal.InOutStatus = (int)InventoryTransactionStatus.OUT;
            reversal.TransactionDate = DateTime.Now;
            reversal.Save();

            // The month history takes the 2 off what came in by transfer, not off what went out.
            var history = PartHistory.Get(part.PartID, reversal.TransactionDate.Year, reversal.TransactionDate.Month);
            Assert.Equal(-2m, history.TransferIn);
            // A null TransferOut is treated as 0 here.
            Assert.Equal(0m, history.TransferOut ?? 0m);
        }

        [Fact]
        public void OtherChargeKeepsItsQuantity()
        {
            var part = ReceivedPart();
            var charge = TransactionOtherCharge.NewTransactionOtherCharge();
            // The charge hangs on the part's single receive transaction.
            charge.TransactionID = TransactionInfoList.GetInfoList(part.PartID, 1, (int)InventoryTransactionType.StockReceive).Single().TransactionID;
            charge.OtherChargeTypeID = 1;
            charge.Qty = 5m;
            charge.UnitCost = 15m;
            charge = charge.Save();

            // The quantity of 5 must come back unchanged when the charge is reloaded by the ID
            // that Save returned.
            Assert.Equal(5m, TransactionOtherCharge.GetTransactionOtherCharge(charge.TransactionOtherChargeID).Qty);
        }

        [Theory]
        [InlineData(3)]
        [InlineData(8)]
        public void CountPostsItsVariance(int count)
        {
            var part = ReceivedPart();
            var variance = PartVariance.NewPartVariance();
            variance.PartID = part.PartID;
            variance.Count = count;
            // The variance is the count minus the 5 on hand. A count of 3 gives -2 and a count of
            // 8 gives +3.
            variance.Variance = count - 5;
            variance.AdjustmentReasonID = 1;
            variance.Save();

            // Counted short: the missing 2 leave; counted over: 3 more come in at the last cost.
            Assert.Equal(count, OnHand(part.PartID));
            // Both cases cost 10 a unit. The short count leaves units from the 10.00 layer, and
            // the over count adds units at the last cost, which is also 10.
            Assert.Equal(10m, TransactionHelper.GetPartCost(part.PartID, count).UnitCost);
            // Exactly one variance row exists for the new part, holding the signed difference.
            Assert.Equal(count - 5, PartVarianceList.GetPartVarianceList(part.PartID).Single().Variance);
        }

        [Theory]
        [InlineData(-1, 0, "Count")]
        [InlineData(1, 1000000000, "Variance")]
        public void CountOutOfRangeIsRefused(int count, int variance, string property)
        {
            var part = ReceivedPart();
            var adjustment = PartVariance.NewPartVariance();
            adjustment.PartID = part.PartID;
            adjustment.Count = count;
            adjustment.Variance = variance;
            // Save on an invalid object throws before anything is posted, so stock stays at 5.
            var ex = Assert.Throws<ValidationException>(() => adjustment.Save());
            Assert.Contains(property, ex.Message);
            Assert.Equal(5m, OnHand(part.PartID));
        }

        [Fact]
        public void CyclicalCountMovesToTheNextCycleUntilReset()
        {
            // EST is shared by all tests. Tests in the Database collection don't run at the same
            // time, so the reset here isn't disturbed by another test.
            var part = ReceivedPart("EST");
            InventoryCount.ResetCycle("EST");
            // Right after a reset the due cycle is 1.
            Assert.Equal(1, InventoryCount.CalculateCyclicalDue("EST"));

            var variance = PartVariance.NewPartVariance();
            variance.PartID = part.PartID;
            variance.Count = 5;
            variance.Variance = 0;
            // A count posted for cycle 2 moves the due cycle on to 3.
            variance.CycleNumber = 2;
            variance.Save();
            Assert.Equal(3, InventoryCount.CalculateCyclicalDue("EST"));

            InventoryCount.ResetCycle("EST");
            // Resetting again brings the due cycle back to 1, whatever was counted.
            Assert.Equal(1, InventoryCount.CalculateCyclicalDue("EST"));
        }
    

        /// <summary>
        /// Vendor 1, reason 1 and status 1 are defaults. The original and current return quantities
        /// both start at qty.
        /// </summary>
        private static ReturnInventory NewReturn(Part part, decimal qty, int vendorID = 1)
        {
            var vendorReturn = ReturnInventory.NewReturnInventory();
            vendorReturn.PartID = part.PartID;
            vendorReturn.VendorID = vendorID;
            vendorReturn.Storeroom = part.Storeroom;
            vendorReturn.OriginalReturnQuantity = qty;
            vendorReturn.ReturnQuantity = qty;
            vendorReturn.ReturnReasonID = 1;
            vendorReturn.ReturnStatusID = 1;
            vendorReturn.ReturnedDate = DateTime.Now;
            return vendorReturn.Save();
        }

        [Fact]
        public void VendorReturnTakesTheStockOutAtItsCost()
        {
            var part = ReceivedPart();
            var vendor = VendorTests.NewVendor();
            var vendorReturn = NewReturn(part, 2m, vendor.VendorID);
            // Saving the return takes stock out straight away: 5 - 2 leaves 3.
            Assert.Equal(3m, OnHand(part.PartID));

            var saved = ReturnInventory.Get(vendorReturn.ReturnInventoryID);
            Assert.Equal(2m, saved.ReturnQuantity);
            // UnitPrice is never set in NewReturn, yet it reads 10, the cost of the receive layer.
            Assert.Equal(10m, saved.UnitPrice);
            saved.RmaRgaNumber = "RMA-" + Code(6);
            // A vendor part row is inserted with raw SQL, and its new ID is taken from
            // LAST_INSERT_ID in the same batch.
            saved.VendorPartID = Convert.ToInt32(Scalar("INSERT INTO inventory.VendorPart (PartID, VendorID, VendorPartNumber) VALUES (@p_0, @p_1, @p_2); SELECT LAST_INSERT_ID();",
                part.PartID, vendor.VendorID, "VP-" + part.PartNumber));
            saved.Save();
            Assert.Equal(saved.RmaRgaNumber, ReturnInventory.Get(vendorReturn.ReturnInventoryID).RmaRgaNumber);
            // Editing the saved return does not take the 2 out a second time.
            Assert.Equal(3m, OnHand(part.PartID));

            // Read back through its info, with the vendor, vendor part, reason and unit joined in.
            var info = ReturnInventoryInfo.GetInfo(vendorReturn.ReturnInventoryID);
            // VendorEx combines the vendor's name and code as "Name [Code]".
            Assert.Equal(string.Format("{0} [{1}]", vendor.VendorName, vendor.VendorCode), info.VendorEx);
            Assert.Equal("VP-" + part.PartNumber, info.VendorPartNumber);
            Assert.Equal(part.PartNumber, info.FasterPartNumber);
            // Reason 1 reads back as Defective, and the part's unit reads back as Each.
            Assert.Equal("Defective", info.ReturnReason);
            Assert.Equal("Each", info.UnitMeasure);
            // The total returned for the part counts only this return of 2.
            Assert.Equal(2m, ReturnInventoryInfo.GetTotalReturnQty(part.PartID));
        }

        [Fact]
        public void StaleVendorReturnIsRefused()
        {
            var vendorReturn = NewReturn(ReceivedPart(), 1m);
            var first = ReturnInventory.Get(vendorReturn.ReturnInventoryID);
            var second = ReturnInventory.Get(vendorReturn.ReturnInventoryID);
            first.RmaRgaNumber = "First";
            // The first copy saves and moves the record past the state the second copy was loaded
            // from.
            first.Save();

            second.RmaRgaNumber = "Second";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "ReturnInventory"), ex.BusinessException.Message);
            // The refused save leaves the first copy's RMA number in place.
            Assert.Equal("First", ReturnInventory.Get(vendorReturn.ReturnInventoryID).RmaRgaNumber);
        }

        /// <summary>The core deposit of 2 parts issued to a new repair goes back to the vendor.</summary>
        private static ReturnCore NewCoreReturn(out PartsIssue issue)
        {
            var repair = MaintenanceCostTests.NewRepair();
            var part = MaintenanceCostTests.NewStockedPart();
            // Two parts are issued an hour in the past, and the reloaded issue carries exactly one
            // other charge, the deposit.
            issue = MaintenanceCostTests.NewIssue(repair, part.PartID, 2m, DateTime.Now.AddHours(-1)).Save();
            var deposit = PartsIssue.GetPartsIssue(issue.PartsIssueID).PartIssueOtherChargeList.Single();
            var core = ReturnCore.NewReturnCore();
            core.DocumentID = repair.DocumentID;
            core.PartIssueID = issue.PartsIssueID;
            core.PartIssueOtherChargeID = deposit.PartIssueOtherChargeID;
            core.PartID = part.PartID;
            core.VendorID = 1;
            core.Storeroom = part.Storeroom;
            // The core return copies its quantity and unit price from the deposit, which the test
            // below shows as 2 at 15.
            core.ReturnQuantity = deposit.Qty;
            core.UnitPrice = deposit.UnitCost;
            core.ReturnStatusID = 1;
            core.ReturnedDate = DateTime.Now;
            return core.Save();
        }

        [Fact]
        public void CoreReturnFollowsTheDepositOfItsPartsIssue()
        {
            PartsIssue issue;
            var core = NewCoreReturn(out issue);
            var saved = ReturnCore.Get(core.ReturnCoreID);
            Assert.Equal(2m, saved.ReturnQuantity);
            Assert.Equal(15m, saved.UnitPrice);
            Assert.Equal("Brake pad", saved.PartName);
            // IsExist is checked by parts issue ID, not by core return ID.
            Assert.True(ReturnCore.IsExist(issue.PartsIssueID));
            var info = ReturnCoreInfo.GetInfo(core.ReturnCoreID);
            Assert.Equal("Core deposit", info.PartIssueOtherChargeType);
            Assert.Equal(Part.Get(core.PartID).PartNumber, info.FasterPartNumber);
            Assert.Equal("Each", info.UnitMeasure);

            // One part comes back to the storeroom: the core return keeps only the deposit left.
            var returning = PartsIssue.GetPartsIssue(issue.PartsIssueID);
            // One of the 2 issued parts goes back to inventory from a freshly loaded issue.
            returning.CurrentReturnToInventoryQty = 1m;
            returning.ReturnedDate = DateTime.Now;
            returning.Save();
            // Saving the issue shrinks the core return to the 1 part whose deposit is still out.
            Assert.Equal(1m, ReturnCore.Get(core.ReturnCoreID).ReturnQuantity);
        }

        [Fact]
        public void StaleCoreReturnIsRefused()
        {
            PartsIssue issue;
            var core = NewCoreReturn(out issue);
            var first = ReturnCore.Get(core.ReturnCoreID);
            var second = ReturnCore.Get(core.ReturnCoreID);
            first.RmaRgaNumber = "First";
            first.Save();

            second.RmaRgaNumber = "Second";
            // Same concurrency rule as the other returns, with "ReturnCore" in the message.
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "ReturnCore"), ex.BusinessException.Message);
            Assert.Equal("First", ReturnCore.Get(core.ReturnCoreID).RmaRgaNumber);
        }

        /// <summary>One of 2 parts issued under warranty to a new repair goes back to the vendor.</summary>
        private static ReturnWarranty NewWarrantyReturn(out int issueWarrantyID)
        {
            var repair = MaintenanceCostTests.NewRepair();
            var part = MaintenanceCostTests.NewStockedPart();
            var issue = MaintenanceCostTests.NewIssue(repair, part.PartID, 2m, DateTime.Now.AddHours(-1));
            // The warranty details are filled in before the issue's first save, so the warranty is
            // created together with the issue.
            issue.IssueWarranty.AssetID = repair.AssetID;
            issue.IssueWarranty.PartID = part.PartID;
            issue.IssueWarranty.VendorID = 1;
            // InQty of 2 is what the warranty can give back. Each warranty return takes part of
            // it.
            issue.IssueWarranty.InQty = 2m;
            issue = issue.Save();
            // The warranty ID is read from a fresh load of the saved issue.
            issueWarrantyID = PartsIssue.GetPartsIssue(issue.PartsIssueID).IssueWarranty.IssueWarrantyID;

            var vendorReturn = ReturnWarranty.NewReturnWarranty();
            vendorReturn.DocumentID = repair.DocumentID;
            vendorReturn.PartsIssueID = issue.PartsIssueID;
            vendorReturn.IssueWarrantyID = issueWarrantyID;
            vendorReturn.PartID = part.PartID;
            vendorReturn.VendorID = 1;
            vendorReturn.Storeroom = part.Storeroom;
            // One of the two warranty parts is returned at 10.
            vendorReturn.ReturnQuantity = 1m;
            vendorReturn.UnitPrice = 10m;
            vendorReturn.ReturnStatusID = 1;
            vendorReturn.ReturnedDate = DateTime.Now;
            return vendorReturn.Save();
        }

        [Fact]
        public void WarrantyReturnTakesItsShareOfTheIssueAndTheWarranty()
        {
            int issueWarrantyID;
            var vendorReturn = NewWarrantyReturn(out issueWarrantyID);

            var saved = ReturnWarranty.Get(vendorReturn.ReturnWarrantyID);
            Assert.Equal(1m, saved.ReturnQuantity);
            Assert.Equal(issueWarrantyID, saved.IssueWarrantyID);
            // The core deposits of 2 x 15.00 on the issue come to 15.00 a part.
            Assert.Equal(15m, saved.OtherChargesUnitPrice);
            var info = ReturnWarrantyInfo.GetInfo(vendorReturn.ReturnWarrantyID);
            Assert.Equal("Brake pad", info.PartName);
            Assert.Equal(Part.Get(saved.PartID).PartNumber, info.FasterPartNumber);
            Assert.Equal("Each", info.UnitMeasure);
            Assert.Equal(15m, info.OtherChargesUnitPrice);
            Assert.Equal(vendorReturn.ReturnWarrantyID, ReturnWarrantyList.GetReturnWarrantyList(saved.PartID).Single().ReturnWarrantyID);
            // The warranty had 2 and one is out on this return, which leaves 1 available.
            Assert.Equal(1m, IssueWarrantyInfo.GetInfo(issueWarrantyID).AvailableQty);
        }

        [Fact]
        public void WarrantyReturnIssueRecordGoesWithItsReturn()
        {
            int issueWarrantyID;
            var vendorReturn = NewWarrantyReturn(out issueWarrantyID);
            // The link row between return and warranty is found with raw SQL by its
            // ReturnWarrantyID.
            int recordID = Convert.ToInt32(Scalar("SELECT ReturnWarrantyIssueID FROM inventory.ReturnWarrantyIssue WHERE ReturnWarrantyID = @p_0", vendorReturn.ReturnWarrantyID));
            var record = ReturnWarrantyIssue.Get(recordID);
            Assert.Equal(issueWarrantyID, record.IssueWarrantyID);
            // The link row carries the return's quantity of 1 against the warranty.
            Assert.Equal(1m, record.ReturnQty);

            // Deleting the return removes its record and gives the quantity back to the warranty.
            var leaving = ReturnWarranty.Get(vendorReturn.ReturnWarrantyID);
            leaving.Delete();
            leaving.Save();
            // Loading the removed link row fails with the ReturnWarrantyIssueGet message.
            var ex = Assert.Throws<DataPortalException>(() => ReturnWarrantyIssue.Get(recordID));
            Assert.Equal(ExceptionResources.ReturnWarrantyIssueGet, ex.BusinessException.Message);
            // Available quantity goes back to the full 2.
            Assert.Equal(2m, IssueWarrantyInfo.GetInfo(issueWarrantyID).AvailableQty);
        }

        [Fact]
        public void WarrantyReturnSavedTwiceCountsItsQuantityOnce()
        {
            int issueWarrantyID;
            var vendorReturn = NewWarrantyReturn(out issueWarrantyID);

            // The second part goes back too, then the same return is saved again with an RMA number.
            var editing = ReturnWarranty.Get(vendorReturn.ReturnWarrantyID);
            // The return now takes both warranty parts.
            editing.ReturnQuantity = 2m;
            editing = editing.Save();
            editing.RmaRgaNumber = "RMA-1";
            // A second save with only the RMA number changed must not charge the quantity to the
            // warranty again.
            editing.Save();

            Assert.Equal("RMA-1", ReturnWarranty.Get(vendorReturn.ReturnWarrantyID).RmaRgaNumber);
            // 2 available minus 2 returned leaves 0. Counting the quantity again on the second
            // save would not leave 0.
            Assert.Equal(0m, IssueWarrantyInfo.GetInfo(issueWarrantyID).AvailableQty);
        }
    }
}
