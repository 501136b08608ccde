using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Business.Inventory;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Part;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Jobs 21 and 23, the part master and inventory: Part.NewPart -> Save with its identification,
    /// stock and price settings, and the stock layers TransactionHelper keeps for a part. Each test
    /// makes its own parts under fresh part numbers in the MAIN storeroom.
    /// </summary>
    [Collection("Database")]
    public class PartTests
    {
        public PartTests()
        {
            // Signed in as the program signs in (job 1).
            TestConfiguration.SignInAsAdmin();
        }

        private static Part NewPart(string partNumber = null)
        {
            var part = Part.NewPart();
            part.PartNumber = partNumber ?? "P-" + Code(10);
            part.Storeroom = "MAIN";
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
