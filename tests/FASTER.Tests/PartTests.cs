using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Helper;
using FASTER.Business.Inventory;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Part;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Jobs 21 and 23, the part master and inventory: Part.NewPart -> Save with its identification,
    /// stock and price settings, the searches, part lists (kits) and merges, and the stock layers
    /// TransactionHelper keeps for a part. Each test makes its own parts under fresh part numbers
    /// in the MAIN storeroom (PTS where a three-letter code is needed).
    /// </summary>
    [Collection("Database")]
    public class PartTests
    {
        public PartTests()
        {
            // Signed in as the program signs in (job 1).
            TestConfiguration.SignInAsAdmin();
        }

        private static Part NewPart(string partNumber = null, string storeroom = "MAIN")
        {
            var part = Part.NewPart();
            part.PartNumber = partNumber ?? "P-" + Code(10);
            part.Storeroom = storeroom;
            part.PartStatus = "A";
            part.PartName = "Oil filter";
            part.PartTypeID = 1;
            part.PartStockTypeID = 1;
            part.SetBinLocation("A-01");
            return part.Save();
        }

        [Fact]
        public void PartGivesBackWhatWasPutIn()
        {
            var part = NewPart();
            Assert.True(part.PartID > 0);

            var info = PartInfo.GetInfo(part.PartNumber, "MAIN");
            Assert.Equal(part.PartID, info.PartID);
            Assert.Equal("Oil filter", info.PartName);
            Assert.Equal("Main storeroom", info.StoreroomDesc);

            // Satellites: the identification tab with a usage code, stock levels and prices.
            var identification = PartIdentification.Get(part.PartID);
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
            Assert.NotNull(Part.CheckExists(part.PartNumber, "MAIN"));
            var ex = Assert.Throws<DataPortalException>(() => NewPart(part.PartNumber));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStalePartIsRefused()
        {
            var part = NewPart();
            var first = PartIdentification.Get(part.PartID);
            var second = PartIdentification.Get(part.PartID);
            first.PartName = "Air filter";
            first.Save();
            second.PartName = "Fuel filter";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "PartIdentification"), ex.BusinessException.Message);
        }

        [Theory]
        [InlineData("", 1, "Part Name required")]
        [InlineData("Oil filter", 0, "Part Stock Type")]
        [InlineData("A name longer than forty characters for a part", 1, "Part Name")]
        public void PartWithoutItsRequiredValuesIsRefused(string partName, int partStockTypeID, string message)
        {
            var part = Part.NewPart();
            part.PartNumber = "P-" + Code(10);
            part.Storeroom = "MAIN";
            part.PartStatus = "A";
            part.PartName = partName;
            part.PartStockTypeID = partStockTypeID;
            var ex = Assert.Throws<ValidationException>(() => part.Save());
            Assert.Contains(message, ex.Message);
            Assert.Null(Part.CheckExists(part.PartNumber, "MAIN"));
        }

        /// <summary>A kit of the repair group/component 1 for organization FLT with the given parts and quantities.</summary>
        private static PartList NewKit(params (int PartID, decimal Qty)[] lines)
        {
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
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            Assert.Equal(1m, PartListPartInfoList.GetInfoList(kit.PartListID).Single(p => p.PartID == belt.PartID).Qty);
        }

        [Fact]
        public void MergedPartHandsItsStockAndKitsToThePartItGoesInto()
        {
            var merged = NewPart(storeroom: "PTS");
            var kept = NewPart(storeroom: "PTS");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, merged.PartID, 1, 3, 10m, 0, 0);
            var kit = NewKit((merged.PartID, 2m));

            var merge = PartMerge.NewPartMerge();
            merge.PartID = kept.PartID;
            merge.MergedPartDetailID = merged.PartID;
            merge.MergedIntoStoreroom = kept.Storeroom;
            merge.MergedIntoPartNumber = kept.PartNumber;
            merge.MergeComment = "Same filter";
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
            merge.MergedPartDetailID = merged.PartID;
            var ex = Assert.Throws<DataPortalException>(() => BusinessHelper.MergePart(merge));
            Assert.IsType<ValidationException>(ex.BusinessException);
            Assert.Equal("PartID", Assert.Single(merge.BrokenRulesCollection).Property);

            // The stock moves and the snapshot are rolled back with it.
            Assert.NotNull(Part.CheckExists(merged.PartNumber, "PTS"));
            Assert.Equal(3, TransactionInfoList.GetAvailableQty(merged.PartID, (int)CostingMethodType.FIFO));
            Assert.Throws<DataPortalException>(() => MergedPartDetailInfo.GetInfo(merged.PartID));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void PartSearchFindsTheNumberWithItsStock(bool exactMatch)
        {
            var number = "S-" + Code(10);
            var part = NewPart(number);
            NewPart(number + "-B");
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.Date, part.PartID, 1, 4, 2.5m, 0, 0);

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

            var list = PartMassUpdateInfoList.GetInfoList(first.PartID + "," + second.PartID);
            Assert.Equal(new[] { first.PartID, second.PartID }.OrderBy(id => id), list.Select(p => p.PartID).OrderBy(id => id));
            Assert.Equal(6m, list.Single(p => p.PartID == second.PartID).AvailableQty);
            Assert.Null(list.Single(p => p.PartID == first.PartID).AvailableQty);
        }

        [Fact]
        public void StockIsDrawnFromTheOldestLayerFirst()
        {
            var part = NewPart();
            var date = DateTime.UtcNow.Date;
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date, part.PartID, 1, 3, 10m, 0, 0);
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date.AddHours(1), part.PartID, 2, 2, 12m, 0, 0);
            Assert.Equal(5, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));

            // 3 @ 10.00 and 2 @ 12.00 cost 10.80 each.
            Assert.Equal(10.8m, TransactionHelper.GetPartCost(part.PartID, 5).UnitCost);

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
            var setting = ApplicationSettings.GetBySetting(ApplicationSetting.CostingMethod);
            var costingMethod = setting.Value;
            setting.Value = ((int)CostingMethodType.MovingAverage).ToString();
            setting = setting.Save();
            try
            {
                var part = NewPart();
                var date = DateTime.UtcNow.Date;
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date, part.PartID, 1, 3, 10m, 0, 0);
                TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, date.AddHours(1), part.PartID, 2, 1, 14m, 0, 0);

                // (3 x 10.00 + 1 x 14.00) / 4 = 11.00, whichever receipt the stock came in on.
                Assert.Equal(11m, TransactionHelper.GetPartCost(part.PartID, 2).UnitCost);
                TransactionHelper.CreateInventoryOutTransaction(InventoryTransactionType.IssueTransaction, part.PartID, 78, 3, date.AddHours(2));
                Assert.Equal(11m, TransactionInfoList.GetInfoList(part.PartID, 78, (int)InventoryTransactionType.IssueTransaction).Single().UnitCost);
                Assert.Equal(1, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.MovingAverage));
            }
            finally
            {
                setting.Value = costingMethod;
                setting.Save();
            }
        }
    }
}
