/*
 * Runs the part and inventory tests against the database through the business objects. NewPart,
 * NewPartInBin, NewKit and NewPartRequest build the rows most tests start from, and each call
 * makes fresh parts, kits or requests. TransactionHelper's in and out transactions put stock in
 * and take it out, and TransactionInfoList reads back the available quantity, the layers and their
 * unit costs. Fills of a part request go through BusinessHelper.ProcessRequestMessage with a
 * message from FillMessage, which changes the request status, the fill row and the available stock
 * together. Refusals are checked two ways: as ValidationException when a rule fails before
 * storing, or as a DataPortalException whose business exception carries the resource text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Helper;
using FASTER.Business.Inventory;
using FASTER.Business.Maintenance;
using FASTER.Business.Part;
using FASTER.Business.Parts;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using FASTER.BusinessInfo.Parts;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// The part master and inventory: Part.NewPart -> Save with its identification,
    /// stock and price settings, the searches, part lists (kits) and merges, the stock layers
    /// TransactionHelper keeps for a part, and part requests for a repair with their fills and
    /// messages. Each test makes its own parts under fresh part numbers in the MSR storeroom (PTS
    /// where a three-letter code is needed) and its own work order, repair and technician.
    /// </summary>
    [Collection("Database")]
    public class PartTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this runs before every test.
        /// </summary>
        public PartTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        private static Part NewPart(string partNumber = null, string storeroom = "MSR")
        {
            // ActivePart gives an unsaved active "Oil filter" in the storeroom. A given partNumber
            // replaces the part's own number; otherwise the part keeps its own. The A-01 bin is
            // what later tests read back, and callers get the saved copy with its PartID.
            var part = ActivePart("Oil filter", storeroom);
            part.PartNumber = partNumber ?? part.PartNumber;
            part.SetBinLocation("A-01");
            return part.Save();
        }

        [Fact]
        public void PartGivesBackWhatWasPutIn()
        {
            var part = NewPart();
            Assert.True(part.PartID > 0);

            // A lookup by number and storeroom code returns the part with the storeroom's
            // description, "Main storeroom" for MSR.
            var info = PartInfo.GetInfo(part.PartNumber, "MSR");
            Assert.Equal(part.PartID, info.PartID);
            Assert.Equal("Oil filter", info.PartName);
            Assert.Equal("Main storeroom", info.StoreroomDesc);

            // Satellites: the identification tab with a usage code, stock levels and prices.
            var identification = PartIdentification.Get(part.PartID);
            // The identification, stock and price settings are each their own object, fetched by
            // PartID and saved separately. The fresh fetches below must show every change.
            identification.PartName = "Oil filter, long";
            identification.UsageList.AddUsageItem("BRK");
            identification.Save();

            var stock = PartStockSetting.Get(part.PartID);
            stock.HighLevel = 20;
            stock.LowLevel = 5;
            stock.Save();

            var price = PartPriceSetting.Get(part.PartID);
            price.Markup = 12.5m;
            price.Save();

            identification = PartIdentification.Get(part.PartID);
            Assert.Equal("Oil filter, long", identification.PartName);
            Assert.Equal("A-01", identification.BinLocation);
            Assert.Equal(new[] { "BRK" }, identification.UsageList.Select(u => u.PartUsageCode));
            Assert.Equal(20, PartStockSetting.Get(part.PartID).HighLevel);
            Assert.Equal(5, PartStockSetting.Get(part.PartID).LowLevel);
            Assert.Equal(12.5m, PartPriceSetting.Get(part.PartID).Markup);
        }

        [Fact]
        public void DuplicatePartNumberInAStoreroomIsRefused()
        {
            var part = NewPart();
            // CheckExists returns the part while its number is taken in MSR. The second NewPart
            // with the same number fails inside Save with EntityExist.
            Assert.NotNull(Part.CheckExists(part.PartNumber, "MSR"));
            var ex = Assert.Throws<DataPortalException>(() => NewPart(part.PartNumber));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStalePartIsRefused()
        {
            var part = NewPart();
            // Two copies of the same row are fetched. The first save changes the stored row, so
            // the second copy still holds the old read and is refused with the
            // ConcurrencyException text naming PartIdentification.
            var first = PartIdentification.Get(part.PartID);
            var second = PartIdentification.Get(part.PartID);
            first.PartName = "Air filter";
            first.Save();
            second.PartName = "Fuel filter";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "PartIdentification"), ex.BusinessException.Message);
        }

        [Fact]
        public void PartIdentificationCanBeSavedAgain()
        {
            var identification = PartIdentification.Get(NewPart().PartID);
            identification.PartName = "Air filter";
            // The copy Save returned must pass the concurrency check on its next save, so it
            // carries what the first save stored.
            identification = identification.Save();
            identification.PartName = "Fuel filter";
            identification.Save();
            Assert.Equal("Fuel filter", PartIdentification.Get(identification.PartID).PartName);
        }

        [Fact]
        public void PriceSettingIsSavedAgainAfterItsUnitsChange()
        {
            var price = PartPriceSetting.Get(NewPart().PartID);
            // All three units are set to 2 before the first save. The second save is made from the
            // returned object.
            price.UnitOfOrder = 2;
            price.UnitOfIssue = 2;
            price.MarkupBy = 2;
            price = price.Save();

            // Saved again from the same object, whose unit texts the first save left as read.
            price.Markup = 4m;
            price.Save();
            Assert.Equal(4m, PartPriceSetting.Get(price.PartID).Markup);
        }

        [Fact]
        public void UsageCodeIsSavedOnceAndRemovedAfterItsSave()
        {
            var identification = PartIdentification.Get(NewPart().PartID);
            identification.UsageList.AddUsageItem("BRK");
            // The usage is saved once, and then a save that changes only the name must not add it
            // again: exactly one BRK is read back.
            identification = identification.Save();
            identification.PartName = "Air filter";
            identification = identification.Save();
            Assert.Equal(new[] { "BRK" }, PartIdentification.Get(identification.PartID).UsageList.Select(u => u.PartUsageCode));

            // The usage is removed from the copy the last save returned, and that save deletes it.
            identification.UsageList.RemoveUsage("BRK");
            identification.Save();
            Assert.Empty(PartIdentification.Get(identification.PartID).UsageList);
        }

        [Fact]
        public void SubstitutesQueuedOrRemovedAreDeleted()
        {
            // Makes two new parts and links each one to the part as a substitute in MSR. The
            // substitute parts are returned, and their PartIDs are what the lists report as
            // PartSubstituteID.
            Func<Part, Part[]> linked = part =>
            {
                var substitutes = new[] { NewPart(), NewPart() };
                foreach (var substitute in substitutes)
                {
                    var link = PartSubstitute.NewPartSubstitute();
                    link.PartID = part.PartID;
                    link.PartNumber = substitute.PartNumber;
                    link.Storeroom = "MSR";
                    link.Save();
                }
                return substitutes;
            };

            // Queued with Delete, then the part's links updated: the queued one is deleted.
            var part = NewPart();
            var two = linked(part);
            var list = PartSubstituteList.GetPartSubstituteList(part.PartID);
            // Delete queues the first substitute, and Update(part.PartID) writes the queue, so
            // only the second link remains.
            list.Delete(list.Single(s => s.PartSubstituteID == two[0].PartID));
            list.Update(part.PartID);
            Assert.Equal(two[1].PartID, Assert.Single(PartSubstituteList.GetPartSubstituteList(part.PartID)).PartSubstituteID);

            // Both substitutes of one part removed, then the list saved.
            part = NewPart();
            two = linked(part);
            list = PartSubstituteList.GetPartSubstituteList(part.PartID);
            // The second way: both items are removed by their substitute part IDs and the list is
            // saved, which leaves no link.
            list.RemovePartSubstituteItem(two[0].PartID);
            list.RemovePartSubstituteItem(two[1].PartID);
            list.Save();
            Assert.Empty(PartSubstituteList.GetPartSubstituteList(part.PartID));
        }

        [Fact]
        public void NewSubstituteCanBeDeletedAtOnce()
        {
            var part = NewPart();
            var substitute = NewPart();
            var link = PartSubstitute.NewPartSubstitute();
            link.PartID = part.PartID;
            link.PartNumber = substitute.PartNumber;
            link.Storeroom = "MSR";
            link = link.Save();
            // The saved link reports the substitute part's own ID as its PartSubstituteID.
            Assert.Equal(substitute.PartID, link.PartSubstituteID);

            // The object Save returned is marked deleted and saved, which removes the link in the
            // same step.
            link.Delete();
            link.Save();
            Assert.Empty(PartSubstituteList.GetPartSubstituteList(part.PartID));
        }

        /// <summary>
        /// Each row breaks one rule, with the other value kept valid. The message is matched with
        /// Contains, so "Part Stock Type" and "Part Name" only need to appear somewhere in the
        /// text.
        /// </summary>
        [Theory]
        [InlineData("", 1, "Part Name required")]
        [InlineData("Oil filter", 0, "Part Stock Type")]
        [InlineData("A name longer than forty characters for a part", 1, "Part Name")]
        public void PartWithoutItsRequiredValuesIsRefused(string partName, int partStockTypeID, string message)
        {
            var part = Part.NewPart();
            part.PartNumber = "P-" + Code(10);
            part.Storeroom = "MSR";
            part.PartStatus = "A";
            part.PartName = partName;
            part.PartStockTypeID = partStockTypeID;
            // The rule fails in Save as a ValidationException, not a DataPortalException.
            // CheckExists then shows that no part was stored under the number.
            var ex = Assert.Throws<ValidationException>(() => part.Save());
            Assert.Contains(message, ex.Message);
            Assert.Null(Part.CheckExists(part.PartNumber, "MSR"));
        }

        /// <summary>A kit of the repair group/component 1 for organization FLT with the given parts and quantities.</summary>
        private static PartList NewKit(params (int PartID, decimal Qty)[] lines)
        {
            // The kit is saved first because its lines need its PartListID. RelationByID 1 and
            // RepairGroupComponentID 1 tie it to a repair, and FLT is its one organization. The
            // lines are added to the list for that ID and saved together.
            var kit = PartList.NewPartList();
            kit.RelationByID = 1;
            kit.RepairGroupComponentID = 1;
            kit.AddPartListOrganization("FLT");
            kit = kit.Save();
            var parts = PartListPartList.GetPartListPartList(kit.PartListID);
            foreach (var line in lines)
            {
                var item = PartListPart.NewPartListPart();
                item.PartListID = kit.PartListID;
                item.PartID = line.PartID;
                item.Qty = line.Qty;
                parts.Add(item);
            }
            parts.Save();
            return kit;
        }

        [Fact]
        public void KitGivesBackItsPartsAndOrganizations()
        {
            var filter = NewPart();
            var belt = NewPart();
            var kit = NewKit((filter.PartID, 2m), (belt.PartID, 1m));

            Assert.Equal("FLT", Assert.Single(PartList.Get(kit.PartListID).PartListOrganizationList).Organization);
            // Both sides are ordered by part number, so only the numbers and quantities are
            // compared, not the list's order.
            var parts = PartListPartInfoList.GetInfoList(kit.PartListID).OrderBy(p => p.PartNumber).ToList();
            var expected = new[] { (filter.PartNumber, 2m), (belt.PartNumber, 1m) }.OrderBy(p => p.Item1);
            Assert.Equal(expected, parts.Select(p => (p.PartNumber, p.Qty)));

            // A part is on a kit once.
            var again = PartListPartList.GetPartListPartList(kit.PartListID);
            var item = PartListPart.NewPartListPart();
            item.PartListID = kit.PartListID;
            item.PartID = belt.PartID;
            item.Qty = 3m;
            again.Add(item);
            // The second line for the belt is refused with EntityExist, and the belt's stored
            // quantity stays 1 rather than 3.
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            Assert.Equal(1m, PartListPartInfoList.GetInfoList(kit.PartListID).Single(p => p.PartID == belt.PartID).Qty);
        }

        [Fact]
        public void MergedPartHandsItsStockAndKitsToThePartItGoesInto()
        {
            var merged = NewPart(storeroom: "PTS");
            var kept = NewPart(storeroom: "PTS");
            // The arguments after the part ID are read by the later assertions as reference 1,
            // quantity 3 and unit cost 10.00. The merged part then goes on a kit with quantity 2.
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, merged.PartID, 1, 3, 10m, 0, 0);
            var kit = NewKit((merged.PartID, 2m));

            var merge = PartMerge.NewPartMerge();
            merge.PartID = kept.PartID;
            merge.MergedPartDetailID = merged.PartID;
            merge.MergedIntoStoreroom = kept.Storeroom;
            merge.MergedIntoPartNumber = kept.PartNumber;
            merge.MergeComment = "Same filter";
            // After the merge, the merged part is gone from PTS, its 3 in stock count for the kept
            // part, and the kit line points to the kept part. A snapshot keeps the merged number,
            // and a merge record holds the number and comment.
            Assert.True(BusinessHelper.MergePart(merge));

            Assert.Null(Part.CheckExists(merged.PartNumber, "PTS"));
            Assert.Equal(3, TransactionInfoList.GetAvailableQty(kept.PartID, (int)CostingMethodType.FIFO));
            Assert.Equal(kept.PartID, Assert.Single(PartListPartInfoList.GetInfoList(kit.PartListID)).PartID);
            Assert.Equal(merged.PartNumber, MergedPartDetailInfo.GetInfo(merged.PartID).PartNumber);
            var record = Assert.Single(PartMergeInfoList.GetInfoList(kept.PartID));
            Assert.Equal(merged.PartNumber, record.MergedPartNumber);
            Assert.Equal("Same filter", record.MergeComment);
        }

        [Fact]
        public void MergeWithoutAPartToGoIntoIsRefusedAndUndone()
        {
            var merged = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, merged.PartID, 1, 3, 10m, 0, 0);

            var merge = PartMerge.NewPartMerge();
            // Only MergedPartDetailID is set, so PartID is missing. The exception wraps a
            // ValidationException, and the merge has a single broken rule, on PartID.
            merge.MergedPartDetailID = merged.PartID;
            var ex = Assert.Throws<DataPortalException>(() => BusinessHelper.MergePart(merge));
            Assert.IsType<ValidationException>(ex.BusinessException);
            Assert.Equal("PartID", Assert.Single(merge.BrokenRulesCollection).Property);

            // The stock moves and the snapshot are rolled back with it.
            Assert.NotNull(Part.CheckExists(merged.PartNumber, "PTS"));
            Assert.Equal(3, TransactionInfoList.GetAvailableQty(merged.PartID, (int)CostingMethodType.FIFO));
            // No snapshot of the merged part is left, so fetching it throws.
            Assert.Throws<DataPortalException>(() => MergedPartDetailInfo.GetInfo(merged.PartID));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PartSearchFindsTheNumberWithItsStock(bool exactMatch)
        {
            var number = "S-" + Code(10);
            // The second number begins with the first one, so a partial search finds both parts
            // and an exact one finds only the first.
            var part = NewPart(number);
            NewPart(number + "-B");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 4, 2.5m, 0, 0);

            // The partial search drops the "S-" prefix. The expected order puts the number before
            // the one ending in "-B". The first part holds the 4 received at 2.50, shown as
            // SumQtyLeft and UnitCost.
            var found = PartSearchInfoList.GetInfoList(exactMatch ? number : number.Substring(2), exactMatch);
            Assert.Equal(exactMatch ? new[] { number } : new[] { number, number + "-B" }, found.Select(p => p.PartNumber));
            Assert.Equal(4m, found.First().SumQtyLeft);
            Assert.Equal(2.5m, found.First().UnitCost);
        }

        [Fact]
        public void MassUpdateListShowsTheChosenParts()
        {
            var first = NewPart();
            var second = NewPart();
            NewPart();
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, second.PartID, 1, 6, 1m, 0, 0);

            // IDs are passed as a comma-separated string, so the third part is not listed. A part
            // with no stock has a null AvailableQty, not 0; the second part shows its 6.
            var list = PartMassUpdateInfoList.GetInfoList(first.PartID + "," + second.PartID);
            Assert.Equal(new[] { first.PartID, second.PartID }.OrderBy(id => id), list.Select(p => p.PartID).OrderBy(id => id));
            Assert.Equal(6m, list.Single(p => p.PartID == second.PartID).AvailableQty);
            Assert.Null(list.Single(p => p.PartID == first.PartID).AvailableQty);
        }

        /// <summary>A saved active part of that name in the bin.</summary>
        private static Part NewPartInBin(string partName, string storeroom, string binLocation)
        {
            var part = ActivePart(partName, storeroom);
            part.SetBinLocation(binLocation);
            return part.Save();
        }

        [Fact]
        public void PartSearchFindsThePartsOfItsCriteriaOnly()
        {
            // Two parts of one name in MSR; the same name in PTS and another name in MSR are left out.
            string name = "Hose " + Code(8);
            string bin = "B" + Code(8);
            var first = NewPartInBin(name, "MSR", "A-01");
            var second = NewPartInBin(name, "MSR", bin);
            NewPartInBin(name, "PTS", bin);
            NewPartInBin("Oil filter", "MSR", bin);

            // The advanced search: the storeroom and a part of the name.
            var found = PartSearchInfoList.GetInfoList(new PartSearchCriteria(string.Empty, false, false, "MSR", name.Substring(2), 0,
                string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty));
            Assert.Equal(new[] { first.PartID, second.PartID }.OrderBy(id => id), found.Select(p => p.PartID).OrderBy(id => id));
            Assert.False(found.ExceedsMaxRecords);

            // The barcode search: the MSR storeroom (ID 1), one bin and a part of the number.
            var barcode = PartSearchInfoList.GetInfoList(new BarcodePartSearchCriteria(1, 1, 0, 0, bin, bin, 0, 0, false, second.PartNumber.Substring(2), false));
            // Giving the bin as both bounds drops the first part in A-01. The PTS part and the Oil
            // filter part drop out by storeroom and by number.
            Assert.Equal(second.PartID, Assert.Single(barcode).PartID);
        }

        [Fact]
        public void DashboardStoreroomsOfAUserWithoutARowAreInserted()
        {
            // One more than the highest UserID present has no row yet, so Save must insert one;
            // the next Get reads "1,2" back.
            int userID = Convert.ToInt32(Scalar("SELECT COALESCE(MAX(UserID), 0) + 1 FROM inventory.DashboardStorerooms"));
            var storerooms = DashboardStorerooms.Get(userID);
            storerooms.InventoryIssueStoreroomID = "1,2";
            storerooms.Save();
            Assert.Equal("1,2", DashboardStorerooms.Get(userID).InventoryIssueStoreroomID);
        }

        [Fact]
        public void MassUpdateChangesTheListedPartsOnly()
        {
            // The advanced search by name finds three parts in bin A-01; two of them are listed for bin C-07.
            string name = "Belt " + Code(8);
            var parts = Enumerable.Range(0, 3).Select(i => NewPartInBin(name, "MSR", "A-01")).ToList();
            // The four lists are read in parallel, entry by entry: field PartName, value name,
            // operator "=", and an empty condition. Searched that way, the name finds all three
            // parts.
            var criteria = new PartsMassUpdateSearchCriteria(new List<int> { (int)Fields.PartName }, new List<string> { name },
                new List<string> { "=" }, new List<string> { string.Empty });
            Assert.Equal(3, PartMassUpdateInfoList.GetInfoList(criteria.AdvanceSearchFieldIDList, criteria.AdvanceSearchFieldValueList,
                criteria.AdvanceSearchFieldOperatorList, criteria.AdvanceSearchFieldConditionList).Count);
            string filterQuery;
            // GetParameters fills filterQuery from the criteria, and the joins below are put in
            // front of it.
            PartMassUpdateInfoList.GetParameters(criteria, out filterQuery);
            // The search's filter names the user's storerooms and their permission; the caller joins them as the search's own query does.
            string advanceFilterQuery = " LEFT OUTER JOIN Security.UserStoreroom ON Security.UserStoreroom.Storeroom = Inventory.Part.Storeroom"
                + " LEFT OUTER JOIN Security.RolePermission ON (Security.RolePermission.RoleID = Security.UserStoreroom.RoleID AND Security.RolePermission.PermissionID = 80055 ) "
                + filterQuery;

            // Two IDs, the BinLocation field ID as text, new value C-07 and old value A-01 are
            // passed. Only the listed parts change, each returned flagged IsUpdatedPart, and the
            // third keeps A-01.
            var updated = PartMassUpdateList.UpdateParts(parts[0].PartID + "," + parts[1].PartID, ((int)Fields.BinLocation).ToString(), "C-07", "A-01",
                advanceFilterQuery, PartMassUpdateInfoList.GetParametersString(criteria), false);
            Assert.Equal(new[] { parts[0].PartID, parts[1].PartID }.OrderBy(id => id), updated.Select(p => p.PartID).OrderBy(id => id));
            Assert.All(updated, p => Assert.True(p.IsUpdatedPart));
            Assert.Equal(new[] { "C-07", "C-07", "A-01" }, parts.Select(p => PartIdentification.Get(p.PartID).BinLocation));
        }

        [Fact]
        public void StockIsDrawnFromTheOldestLayerFirst()
        {
            var part = NewPart();
            var date = DateTime.UtcNow.Date;
            // Reference 1 brings in 3 at 10.00, and reference 2, an hour later, brings in 2 at
            // 12.00. That makes the first receipt the older layer.
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date, part.PartID, 1, 3, 10m, 0, 0);
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date.AddHours(1), part.PartID, 2, 2, 12m, 0, 0);
            Assert.Equal(5, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));

            // 3 @ 10.00 and 2 @ 12.00 cost 10.80 each.
            Assert.Equal(10.8m, TransactionHelper.GetPartCost(part.PartID, 5).UnitCost);

            // Issuing 4 under reference 77 takes all 3 from the older layer at 10.00 and 1 from
            // the newer at 12.00, so two issue rows are written. The 1 left costs 12.00.
            TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.IssueTransaction, part.PartID, 77, 4, date.AddHours(2));
            var issued = TransactionInfoList.GetInfoList(part.PartID, 77, (int)InventoryTransactionType.IssueTransaction);
            Assert.Equal(new[] { 3m, 1m }, issued.Select(t => t.Qty));
            Assert.Equal(new[] { 10m, 12m }, issued.Select(t => t.UnitCost));
            Assert.Equal(1, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
            Assert.Equal(12m, TransactionHelper.GetPartCost(part.PartID, 1).UnitCost);
        }

        [Fact]
        public void MovingAverageBlendsEveryReceipt()
        {
            // The body runs with CostingMethod set to the integer text of MovingAverage.
            WithSetting(ApplicationSetting.CostingMethod, ((int)CostingMethodType.MovingAverage).ToString(), () =>
            {
                var part = NewPart();
                var date = DateTime.UtcNow.Date;
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date, part.PartID, 1, 3, 10m, 0, 0);
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date.AddHours(1), part.PartID, 2, 1, 14m, 0, 0);

                // (3 x 10.00 + 1 x 14.00) / 4 = 11.00, whichever receipt the stock came in on.
                Assert.Equal(11m, TransactionHelper.GetPartCost(part.PartID, 2).UnitCost);
                // Issuing 3 is costed at the blended 11.00 in one row, which leaves 1 of the 4.
                TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.IssueTransaction, part.PartID, 78, 3, date.AddHours(2));
                Assert.Equal(11m, TransactionInfoList.GetInfoList(part.PartID, 78, (int)InventoryTransactionType.IssueTransaction).Single().UnitCost);
                Assert.Equal(1, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.MovingAverage));
            });
        }

        [Fact]
        public void MovingAverageLayersShowWhereEachReceiptWent()
        {
            WithSetting(ApplicationSetting.CostingMethod, ((int)CostingMethodType.MovingAverage).ToString(), () =>
            {
                var part = NewPart();
                var date = DateTime.UtcNow.Date;
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date, part.PartID, 1, 3, 10m, 0, 0);
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date.AddHours(1), part.PartID, 2, 1, 14m, 0, 0);
                // Gives the TransactionID of the receipt entered under the given reference.
                Func<int, int> receipt = reference =>
                    TransactionInfoList.GetInfoList(part.PartID, reference, (int)InventoryTransactionType.StockReceive).Single().TransactionID;

                // The first receipt was averaged alone (10.00), then with the second: 4 at 11.00.
                var layers = TransactionInfoList.GetAvgCostReceiveLineItemInfoList(receipt(1));
                Assert.Equal(new[] { 10m, 11m }, layers.Select(t => t.UnitCost));
                var blended = Assert.Single(TransactionInfoList.GetAvgCostReceiveLineItemInfoList(receipt(2)));
                Assert.Equal(11m, blended.UnitCost);
                Assert.Equal(4m, blended.QtyLeft);
                // The purchased quantity adds both receipts: 3 + 1 = 4.
                Assert.Equal(4m, TransactionInfo.GetPurchasedQty(part.PartID));
            });
        }

        /// <summary>A kit of a repair group/component associated by the given kind (RelationBy).</summary>
        private static PartList NewAssociatedKit(RelationBy relationBy)
        {
            // A kit tied to repair group/component 1 with organization FLT and no parts.
            // relationBy decides which kind of associated items it takes.
            var kit = PartList.NewPartList();
            kit.RelationByID = (int)relationBy;
            kit.RepairGroupComponentID = 1;
            kit.AddPartListOrganization("FLT");
            return kit.Save();
        }

        [Fact]
        public void KitIsFoundByItsClassAndYearMakeModel()
        {
            // A class and a model of their own, so no kit of an earlier run has them.
            var classID = Convert.ToInt32(Scalar("INSERT INTO faster.TLClass (Class, ClassDesc) VALUES (@p_0, 'Test class'); SELECT LAST_INSERT_ID();", Code(8)));
            var modelID = Convert.ToInt32(Scalar("INSERT INTO faster.TLModel (MakeID, Model) VALUES (1, @p_0); SELECT LAST_INSERT_ID();", Code(8)));

            var byClass = NewAssociatedKit(RelationBy.Class);
            var classes = PartListPartClassList.GetPartListPartClassList(byClass.PartListID);
            // Add returns an empty text on success and a refusal text otherwise, rather than
            // throwing. Save then writes the added item.
            Assert.Equal(string.Empty, classes.Add(byClass.PartListID, classID, 1, (int)RelationBy.Class));
            classes.Save();
            var found = Assert.Single(PartListRelationInfoList.GetAssociatedItemsInfoList(byClass.PartListID, RelationBy.Class, false));
            Assert.Equal(classID, found.ClassID);
            Assert.Equal("Test class", found.ClassDesc);

            var byModel = NewAssociatedKit(RelationBy.YearMakeModel);
            var models = PartListMakeModelList.GetPartListMakeModelList(byModel.PartListID);
            // Make 1 with the new model and year 2020. The found item shows make 1's name as
            // "Ford".
            Assert.Equal(string.Empty, models.Add(byModel.PartListID, 1, modelID, null, 2020, 1, (int)RelationBy.YearMakeModel));
            models.Save();
            found = Assert.Single(PartListRelationInfoList.GetAssociatedItemsInfoList(byModel.PartListID, RelationBy.YearMakeModel, false));
            Assert.Equal(modelID, found.ModelID);
            Assert.Equal("Ford", found.Make);

            // Another kit of the same repair and kind cannot take the same class.
            var other = NewAssociatedKit(RelationBy.Class);
            // The refusal comes from Add itself, as the RecordExistsOnMultipleItemList text, for
            // another kit of the same repair group/component and the same relation kind; no Save
            // is needed.
            Assert.Equal(StringResources.RecordExistsOnMultipleItemList,
                PartListPartClassList.GetPartListPartClassList(other.PartListID).Add(other.PartListID, classID, 1, (int)RelationBy.Class));
        }

        /// <summary>
        /// A saved request (status Requested) for the part from a new technician on a repair of a
        /// new work order.
        /// </summary>
        private static PartRequest NewPartRequest(Part part, decimal requestedQty)
        {
            // Every call makes its own asset, work order, repair and technician, so requests never
            // share a repair. The status is given as the text "Requested", which the save stores
            // as RequestPartStatusID.
            var workOrder = OpenWorkOrder(NewAsset().AssetID).Save();
            var repair = OpenRepair(workOrder).Save();

            var request = PartRequest.NewPartRequest();
            request.RepairID = repair.RepairID;
            request.TechnicianID = NewTechnician(Code(10), workOrder.MaintShopID);
            request.PartID = part.PartID;
            request.Storeroom = part.Storeroom;
            request.RequestedQty = requestedQty;
            request.RequestComment = "For the brakes";
            request.RequestPartStatus = "Requested";
            return request.Save();
        }

        [Fact]
        public void PartRequestGivesBackWhatWasPutIn()
        {
            var part = NewPart();
            var saved = NewPartRequest(part, 4m);

            var request = PartRequest.GetPartRequest(saved.PartRequestID);
            Assert.Equal((saved.RepairID, saved.TechnicianID, part.PartID, "MSR", 4m, "For the brakes"),
                (request.RepairID, request.TechnicianID, request.PartID, request.Storeroom, request.RequestedQty, request.RequestComment));
            Assert.Equal((int)RequestPartStatus.Requested, request.RequestPartStatusID);
            // Looking up by repair and part, and by repair alone, must both give back the same
            // request.
            Assert.Equal(saved.PartRequestID, PartRequest.GetPartRequest(saved.RepairID, part.PartID).PartRequestID);
            Assert.Equal(saved.PartRequestID, PartRequest.PartRequestIDGet(saved.RepairID));

            request.RequestedQty = 6m;
            request.Save();
            Assert.Equal(6m, PartRequest.GetPartRequest(saved.PartRequestID).RequestedQty);
        }

        [Theory]
        [InlineData(4, RequestPartStatus.Requested, RequestPartStatus.Issued)]
        [InlineData(4, RequestPartStatus.ReturnRequested, RequestPartStatus.ReturnRequested)]
        [InlineData(1, RequestPartStatus.PartiallyIssued, RequestPartStatus.PartiallyIssued)]
        public void RequestWithAllItsQtyIssuedIsSavedAsIssued(int issuedQty, RequestPartStatus status, RequestPartStatus saved)
        {
            // Each request is for 4. Issuing all 4 while Requested is saved as Issued,
            // ReturnRequested is kept even with all 4 issued, and issuing 1 keeps PartiallyIssued.
            var request = PartRequest.GetPartRequest(NewPartRequest(NewPart(storeroom: "PTS"), 4m).PartRequestID);
            request.IssuedQty = issuedQty;
            request.RequestPartStatusID = (int)status;
            request.Save();
            Assert.Equal((int)saved, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
        }

        [Fact]
        public void RequestSavedAsIssuedIsSavedAgain()
        {
            var request = PartRequest.GetPartRequest(NewPartRequest(NewPart(storeroom: "PTS"), 4m).PartRequestID);
            request.IssuedQty = 4m;
            // Issuing all 4 makes the save store the request as Issued. The copy returned must
            // pass the concurrency check on its next save, which sets the technician as assignee.
            request = request.Save();

            // The same object, saved again, passes the concurrency check.
            request.AssigneeID = request.TechnicianID;
            request.Save();
            Assert.Equal(request.TechnicianID, PartRequest.GetPartRequest(request.PartRequestID).AssigneeID);
        }

        [Theory]
        [InlineData("Lost", "PTS", 1, "Status 'Lost' does not exist.")]
        [InlineData("Requested", "MAIN", 1, "Storeroom can not exceed 3 characters")]
        [InlineData("Requested", "PTS", 0, "RequestedQty can not be less than 0.001")]
        public void PartRequestWithoutItsRequiredValuesIsRefused(string status, string storeroom, decimal requestedQty, string message)
        {
            // Each row breaks one rule: a status text not known, a storeroom of four characters
            // against a limit of three, or a quantity below 0.001. RepairID and TechnicianID 1
            // only fill those fields.
            var request = PartRequest.NewPartRequest();
            request.RepairID = 1;
            request.TechnicianID = 1;
            request.Storeroom = storeroom;
            request.RequestedQty = requestedQty;
            request.RequestPartStatus = status;
            var ex = Assert.Throws<ValidationException>(() => request.Save());
            Assert.Contains(message, ex.Message);
        }

        [Fact]
        public void PartFillGivesBackWhatWasPutIn()
        {
            var part = NewPart(storeroom: "PTS");
            var request = NewPartRequest(part, 4m);
            // A fill of 2 of the 4 requested, with status New. It is fetched back by request and
            // part, changed to 3, and then read by fill ID and as the request's total.
            var fill = PartFill.NewPartFill();
            fill.PartRequestID = request.PartRequestID;
            fill.PartID = part.PartID;
            fill.Storeroom = part.Storeroom;
            fill.FillQty = 2m;
            fill.FillPartStatusID = (int)FillPartStatus.New;
            fill = fill.Save();

            var fetched = PartFill.Get(request.PartRequestID, part.PartID);
            Assert.Equal((fill.PartFillID, "PTS", 2m, (int)FillPartStatus.New), (fetched.PartFillID, fetched.Storeroom, fetched.FillQty, fetched.FillPartStatusID));
            Assert.True(PartFillInfo.IsPartFillExist(request.PartRequestID, part.PartID));
            fetched.FillQty = 3m;
            fetched.Save();
            Assert.Equal(3m, PartFill.Get(fill.PartFillID).FillQty);
            Assert.Equal(3m, PartFillInfo.GetTotalFillQty(request.PartRequestID));
        }

        [Fact]
        public void PartIsFilledOnceForARequestAndKeepsTheRequest()
        {
            var part = NewPart(storeroom: "PTS");
            var request = NewPartRequest(part, 4m);
            // Builds and saves a fill of 1 for the request's part. The second call is refused with
            // EntityExist, so a request takes one fill per part.
            Func<PartFill> fill = () =>
            {
                var item = PartFill.NewPartFill();
                item.PartRequestID = request.PartRequestID;
                item.PartID = part.PartID;
                item.Storeroom = part.Storeroom;
                item.FillQty = 1m;
                item.FillPartStatusID = (int)FillPartStatus.New;
                return item.Save();
            };
            fill();
            var ex = Assert.Throws<DataPortalException>(() => fill());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            var filled = PartRequest.GetPartRequest(request.PartRequestID);
            // Deleting the request while a fill points to it fails with the database foreign key
            // error text, and the fill keeps its 1.
            filled.Delete();
            ex = Assert.Throws<DataPortalException>(() => filled.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);
            Assert.Equal(1m, PartFillInfo.GetTotalFillQty(request.PartRequestID));
        }

        /// <summary>A fill message from the parts room for the request's part.</summary>
        private static Message FillMessage(PartRequest request, decimal fillQty)
        {
            // The message is returned unsaved, with ReferenceID set to the request. The body is
            // built from the quantity, so 3m gives "3 set aside". PartID.Value reads the part that
            // NewPartRequest set.
            var message = Message.NewMessage();
            message.MessageType = (int)MessageType.Fill;
            message.ReferenceID = request.PartRequestID;
            message.TechnicianID = request.TechnicianID;
            message.PartID = request.PartID.Value;
            message.FillQty = fillQty;
            message.MessageSubject = "Filled";
            message.MessageBody = fillQty + " set aside";
            return message;
        }

        [Fact]
        public void FillMessageSetsStockAsideForTheRequest()
        {
            var part = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 5, 10m, 0, 0);
            var request = NewPartRequest(part, 4m);

            // 5 are in stock and 4 are requested. Filling 3 makes the request PartiallyFilled with
            // a fill row of 3, and leaves 5 - 3 = 2 available, so stock set aside is not
            // available.
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 3m));
            Assert.Equal((int)RequestPartStatus.PartiallyFilled, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
            Assert.Equal(3m, PartFill.Get(request.PartRequestID, part.PartID).FillQty);
            Assert.Equal(2, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));

            // The second fill adds 1 to the same fill row. The total of 4 equals the request, so
            // it is Filled, and 1 is left available.
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 1m));
            Assert.Equal((int)RequestPartStatus.Filled, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
            Assert.Equal(4m, PartFill.Get(request.PartRequestID, part.PartID).FillQty);
            Assert.Equal(1, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));

            // Messages are listed by request in the order they were processed. The first, fetched
            // back, carries its type, technician and subject.
            var messages = MessageList.GetMessageList(request.PartRequestID);
            Assert.Equal(new[] { "3 set aside", "1 set aside" }, messages.Select(m => m.MessageBody));
            var message = Message.Get(messages[0].MessageID);
            Assert.Equal(((int)MessageType.Fill, request.TechnicianID, "Filled"), (message.MessageType, message.TechnicianID, message.MessageSubject));
        }

        [Theory]
        [InlineData(2, 3)]
        [InlineData(10, 6)]
        public void FillOverTheRequestOrTheStockIsRefusedAndUndone(int requestedQty, int fillQty)
        {
            var part = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 5, 10m, 0, 0);
            var request = NewPartRequest(part, requestedQty);

            var ex = Assert.Throws<DataPortalException>(() => BusinessHelper.ProcessRequestMessage(FillMessage(request, fillQty)));
            Assert.Equal(string.Format(StringResources.InvalidFillQty, "Message"), ex.BusinessException.Message);
            Assert.Empty(MessageList.GetMessageList(request.PartRequestID));
            Assert.False(PartFillInfo.IsPartFillExist(request.PartRequestID, part.PartID));
            Assert.Equal(5, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
        }

        [Fact]
        public void MessageWithoutASubjectIsRefused()
        {
            var message = FillMessage(NewPartRequest(NewPart(storeroom: "PTS"), 1m), 1m);
            message.MessageSubject = "";
            Assert.Throws<ValidationException>(() => message.Save());
            // Save throws a ValidationException, and the message's only broken rule is on
            // MessageSubject.
            Assert.Equal("MessageSubject", Assert.Single(message.BrokenRulesCollection).Property);
        }

        [Fact]
        public void PartRequestInfoShowsTheRequestWithItsAssetShopFillAndNames()
        {
            var part = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 5, 10m, 0, 0);
            var request = NewPartRequest(part, 4m);
            // Before any fill, the latest fill time is null.
            Assert.Null(PartFillInfo.GetLatestPartFillDateTime(request.PartRequestID));
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 3m));

            // The info joins the asset's make, model and year, the storeroom as "PTS [Parts
            // room]", and the A-01 bin from NewPart. With 5 received and 3 filled, 2 are
            // available. RequestedByEx begins with the technician's ID in brackets, and with no
            // assignee the name is an empty string.
            var info = PartRequestInfo.GetInfo(request.PartRequestID);
            var workOrder = WorkOrderInfo.GetInfo(info.DocumentID);
            Assert.Equal((request.RepairID, workOrder.AssetNumber, "Ford", "F-150", 2020, "PTS [Parts room]", "A-01"),
                (info.RepairID, info.AssetNumber, info.Make, info.Model, info.Year, info.StoreroomDescEx, info.BinLocation));
            Assert.Equal((3m, 2m, "Oil filter", (int)RequestPartStatus.PartiallyFilled), (info.FillQty, info.AvailableQty, info.ItemNameRequestComment, info.RequestPartStatusID));
            Assert.StartsWith("[" + request.TechnicianID + "] Tech ", info.RequestedByEx);
            Assert.Equal("", info.AssigneeFullName);
            Assert.NotNull(info.LatestFillDateTime);
            Assert.Equal(PartFillInfo.GetLatestPartFillDateTime(request.PartRequestID), info.LatestFillDateTime);
            Assert.True(WorkOrderInfo.PartRequestIsExist(info.DocumentID));

            // For an unknown ID, GetInfoIncludingAllStatus gives an empty object with
            // PartRequestID 0, while GetInfo throws.
            Assert.Equal(0, PartRequestInfo.GetInfoIncludingAllStatus(-1).PartRequestID);
            Assert.Throws<DataPortalException>(() => PartRequestInfo.GetInfo(-1));
        }

        [Fact]
        public void PartRequestListsFindTheRequestUntilItIsIssued()
        {
            var part = NewPart(storeroom: "PTS");
            var request = NewPartRequest(part, 2m);
            // The count covers all Requested rows in the database and must drop by exactly one
            // once this request is issued. Tests in the Database collection run one at a time, so
            // no other test changes it in between.
            int requested = PartRequestInfoList.GetTotalPartRequestCount((int)RequestPartStatus.Requested);
            Assert.True(requested > 0);

            Assert.Equal(request.PartRequestID, PartRequestInfoList.GetInfoList(request.RepairID).Single().PartRequestID);
            // The search takes the first eight characters of the number, storeroom PTS and the
            // technician, and lists only requests not yet issued.
            Func<PartRequestInfoList> search = () => PartRequestInfoList.GetNonIssuedInfoList(
                new PartRequestSearchCriteria(part.PartNumber.Substring(0, 8), "PTS", "", "", 0, false, request.TechnicianID));
            var found = search();
            Assert.False(found.ExceedsMaxRecords);
            Assert.Equal(part.PartNumber, found.Single().PartNumber);
            // The window is an hour either side of now, with the status as text.
            Assert.Contains(PartRequestInfoList.GetInfoList(DateTime.Now.AddHours(-1), DateTime.Now.AddHours(1), "Requested", "PTS"),
                r => r.PartRequestID == request.PartRequestID);

            var issued = PartRequest.GetPartRequest(request.PartRequestID);
            // Issuing all 2 requested saves the request as Issued, so the not-issued search finds
            // nothing.
            issued.IssuedQty = 2m;
            issued.Save();
            Assert.Empty(search());
            Assert.Equal(requested - 1, PartRequestInfoList.GetTotalPartRequestCount((int)RequestPartStatus.Requested));
        }

        [Fact]
        public void WebServiceListFindsTheRequestsOfTheStoreroomOnly()
        {
            var part = NewPart(storeroom: "PTS");
            var request = NewPartRequest(part, 3m);
            int assetID = PartRequestInfo.GetInfo(request.PartRequestID).AssetID;

            // The storeroom argument filters the list: null lists every storeroom, and MSR leaves
            // out this PTS request. RepairDescEx puts the repair ID in brackets before the repair
            // text that OpenRepair's repair carries.
            var info = PartRequestInfoList.GetInfoListForWebService("PTS").Single(r => r.PartRequestID == request.PartRequestID);
            Assert.Equal((assetID, part.PartNumber, "Oil filter", "For the brakes", 3m, request.TechnicianID, (int)RequestPartStatus.Requested),
                (info.AssetID, info.PartNumber, info.PartName, info.RequestComment, info.RequestedQty, info.TechnicianID, info.RequestPartStatusID));
            Assert.Equal("[" + request.RepairID + "] Engine / Oil Filter / Replace", info.RepairDescEx);
            Assert.Contains(PartRequestInfoList.GetInfoListForWebService(null), r => r.PartRequestID == request.PartRequestID);
            Assert.DoesNotContain(PartRequestInfoList.GetInfoListForWebService("MSR"), r => r.PartRequestID == request.PartRequestID);
        }

        [Fact]
        public void TechnicianSeesTheMessagesOfTheRepairAndWhichAreUnread()
        {
            var part = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 5, 10m, 0, 0);
            var request = NewPartRequest(part, 4m);
            // Two fills of 1 and 2, each leaving its own message for the technician.
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 1m));
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 2m));

            // A null filter gives all messages of the technician and repair in the order
            // processed. After the first is marked read, the true filter returns only the second.
            // A repair ID a million past this one gives none.
            var messages = MessageInfoList.GetInfoList(request.TechnicianID, request.RepairID, null);
            Assert.Equal(new[] { "1 set aside", "2 set aside" }, messages.Select(m => m.MessageBody));
            var read = Message.Get(messages[0].MessageID);
            read.IsRead = true;
            read.Save();
            Assert.Equal("2 set aside", MessageInfoList.GetInfoList(request.TechnicianID, request.RepairID, true).Single().MessageBody);
            Assert.Empty(MessageInfoList.GetInfoList(request.TechnicianID, request.RepairID + 1000000, null));
        }

        [Fact]
        public void RemoveMessageGivesFilledStockBack()
        {
            var part = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 5, 10m, 0, 0);
            var request = NewPartRequest(part, 4m);
            BusinessHelper.ProcessRequestMessage(FillMessage(request, 3m));

            // After a fill of 3, a Remove message of 2 leaves a Partial fill of 1. The request
            // stays PartiallyFilled, and 5 - 3 + 2 = 4 are available. Removing the last 1 puts the
            // request back to Planned with all 5 available.
            var remove = FillMessage(request, 2m);
            remove.MessageType = (int)MessageType.Remove;
            BusinessHelper.ProcessRequestMessage(remove);
            var fill = PartFill.Get(request.PartRequestID, part.PartID);
            Assert.Equal((1m, (int)FillPartStatus.Partial), (fill.FillQty, fill.FillPartStatusID));
            Assert.Equal((int)RequestPartStatus.PartiallyFilled, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
            Assert.Equal(4, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));

            remove = FillMessage(request, 1m);
            remove.MessageType = (int)MessageType.Remove;
            BusinessHelper.ProcessRequestMessage(remove);
            Assert.Equal((int)RequestPartStatus.Planned, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
            Assert.Equal(5, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
        }

        [Fact]
        public void OutSourcedMessageCancelsTheRequest()
        {
            var request = NewPartRequest(NewPart(storeroom: "PTS"), 2m);
            Assert.False(MessageInfo.RequestedPartIsCanceled(request.PartRequestID));

            // An OutSourced message with a fill of 0 cancels the request, marks it as canceled,
            // and leaves no fill row.
            var message = FillMessage(request, 0m);
            message.MessageType = (int)MessageType.OutSourced;
            BusinessHelper.ProcessRequestMessage(message);
            Assert.Equal((int)RequestPartStatus.Cancelled, PartRequest.GetPartRequest(request.PartRequestID).RequestPartStatusID);
            Assert.True(MessageInfo.RequestedPartIsCanceled(request.PartRequestID));
            Assert.False(PartFillInfo.IsPartFillExist(request.PartRequestID, request.PartID.Value));
        }

        [Fact]
        public void TechnicianIsNotifiedOfAnExistingRequestOnly()
        {
            var request = NewPartRequest(NewPart(storeroom: "PTS"), 2m);
            // For an existing request the message is saved, so IsNew is false. The last message
            // sent on the request matches its ID, technician and body, with NotificationCount 0,
            // and the request gets a LastNotifiedDate.
            var sent = Message.NotifyTechnician(request.PartRequestID, "Ready", "Pick it up");
            Assert.False(sent.IsNew);
            var last = MessageInfo.GetLastSentMessageInfo(request.PartRequestID);
            Assert.Equal((sent.MessageID, 4, request.TechnicianID, "Pick it up", 0), (last.MessageID, last.MessageType, last.TechnicianID, last.MessageBody, last.NotificationCount));
            Assert.NotNull(PartRequestInfo.GetInfo(request.PartRequestID).LastNotifiedDate);

            // For an unknown ID nothing is saved and nothing is thrown: the message stays new with
            // a single broken rule naming the ID.
            var refused = Message.NotifyTechnician(-1, "Ready", "Pick it up");
            Assert.True(refused.IsNew);
            Assert.Equal("ItemRequestID -1 does not exist.", Assert.Single(refused.BrokenRulesCollection).Description);
        }
    }
}
