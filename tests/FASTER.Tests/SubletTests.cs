/*
 * Exercises sublets and direct charges against the database, signed in as the seeded user before
 * each test. Helpers build records in dependency order: an asset, its work order and a repair for
 * a sublet; an asset and a direct charge for a direct-charge repair; and that repair for a parts
 * issue. Each helper returns the object Save gives back, which later steps edit or read by ID.
 * Deletes call Delete and then Save. A refused fetch or save surfaces as a DataPortalException
 * whose BusinessException carries the resource message that is checked.
 */
using System;
using System.Data;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Part;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Sublets: a sublet on a work order's repair saved, read back, posted to the asset's
    /// history as sublet cost and deleted with its history; the same repair, vendor and delivered
    /// date twice is refused. A direct charge on an asset with a repair saved, read back and
    /// deleted; the same repair twice on it is refused. Parts issued on a direct charge's
    /// repair, taken from stock in storeroom PTS. An asset's open direct charge is its own.
    /// </summary>
    [Collection("Database")]
    public class SubletTests
    {
        public SubletTests()
        {
            // xUnit builds a new instance for each test, so every test starts signed in.
            TestConfiguration.SignInAsAdmin();
        }

        private static Repair NewRepair()
        {
            // OpenWorkOrder and OpenRepair come from TestData. The work order is saved before the
            // repair is opened on it.
            var workOrder = OpenWorkOrder(TestData.NewAsset().AssetID);
            workOrder.Description = "Transmission rebuild";
            workOrder = workOrder.Save();

            var repair = OpenRepair(workOrder);
            repair.IsBillable = true;
            return repair.Save();
        }

        private static Sublet NewSublet(int repairID, int vendorID, DateTime delivered)
        {
            var sublet = Sublet.NewSublet();
            sublet.RepairID = repairID;
            sublet.VenderID = vendorID;
            sublet.PaymentTypeID = 1;
            sublet.DeliveredDate = delivered;
            // A random invoice number keeps invoices distinct, so the duplicate test's refusal
            // rests on repair, vendor and delivered date alone.
            sublet.InvoiceNumber = "INV" + TestData.Code(8);
            sublet.LaborHours = 3m;
            sublet.LaborCost = 60m;
            sublet.PartCost = 40m;
            // Labor of 60 plus parts of 40 gives the subtotal of 100. With tax of 8, the asset
            // history is expected to hold 108.
            sublet.SubTotalCost = 100m;
            sublet.TaxCost = 8m;
            return sublet.Save();
        }

        private static decimal SubletHistory(int assetID)
        {
            // COALESCE turns the sum over no rows into 0, so the check after deletion works, since
            // Convert.ToDecimal fails on DBNull.
            return Convert.ToDecimal(Scalar("SELECT COALESCE(SUM(SubletCost), 0) FROM asset.History WHERE AssetID = @p_0", assetID));
        }

        internal static DirectCharge NewDirectCharge(int assetID)
        {
            var directCharge = DirectCharge.NewDirectCharge();
            directCharge.AssetID = assetID;
            // Takes the lowest seeded department and shop. An empty table yields NULL, and
            // Convert.ToInt32 then throws.
            directCharge.DepartmentID = Convert.ToInt32(Scalar("SELECT MIN(DepartmentID) FROM faster.TLDepartment"));
            directCharge.MaintShopID = Convert.ToInt32(Scalar("SELECT MIN(MaintShopID) FROM faster.TLMaintShop"));
            directCharge.InDate = DateTime.Now.AddHours(-1);
            directCharge.BillCode = "STD";
            // "A" marks the charge open here. AssetsOpenDirectChargeIsFound sets "C" to close one.
            directCharge.Status = "A";
            directCharge.Description = "Tires bought on the road";
            return directCharge.Save();
        }

        internal static DirectChargeRepair NewDirectChargeRepair(DirectCharge directCharge)
        {
            var repair = DirectChargeRepair.NewRepair();
            repair.DocumentID = directCharge.DocumentID;
            repair.MaintShopID = directCharge.MaintShopID;
            repair.RepairStatusID = (int)RepairStatus.Open;
            repair.RepairReasonID = 1;
            repair.RepairScheduleID = 1;
            // ID 1 is the seeded group/component/action that the repair reads back as "Engine/Oil
            // Filter/Replace".
            repair.RepairGroupComponentActionID = 1;
            repair.IsBillable = true;
            return repair.Save();
        }

        [Fact]
        public void SubletOnARepairPostsToHistoryAndIsDeleted()
        {
            var repair = NewRepair();
            int assetID = Repair.GetRepair(repair.RepairID).AssetID.Value;
            var vendor = VendorTests.NewVendor();
            var delivered = DateTime.Today.AddDays(-1);

            var saved = NewSublet(repair.RepairID, vendor.VendorID, delivered);
            var sublet = Sublet.GetSublet(saved.SubletID);
            Assert.Equal(repair.RepairID, sublet.RepairID);
            Assert.Equal(vendor.VendorID, sublet.VenderID);
            Assert.Equal(saved.InvoiceNumber, sublet.InvoiceNumber);
            Assert.Equal(delivered, sublet.DeliveredDate);
            Assert.Equal(100m, sublet.SubTotalCost);
            Assert.Equal(108m, SubletHistory(assetID));

            sublet.Delete();
            sublet.Save();
            Assert.Equal(0m, SubletHistory(assetID));
            // Once deleted, the sublet can no longer be fetched, and the refusal carries
            // ExceptionResources.SubletGet.
            var ex = Assert.Throws<DataPortalException>(() => Sublet.GetSublet(saved.SubletID));
            Assert.Equal(ExceptionResources.SubletGet, ex.BusinessException.Message);
        }

        [Fact]
        public void SameVendorAndDeliveryTwiceOnARepairIsRefused()
        {
            var repair = NewRepair();
            var vendor = VendorTests.NewVendor();
            var delivered = DateTime.Today.AddDays(-2);
            NewSublet(repair.RepairID, vendor.VendorID, delivered);
            var ex = Assert.Throws<DataPortalException>(() => NewSublet(repair.RepairID, vendor.VendorID, delivered));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void DirectChargeWithARepairIsSavedAndDeleted()
        {
            var asset = TestData.NewAsset();
            var saved = NewDirectCharge(asset.AssetID);
            var directCharge = DirectCharge.GetDirectCharge(saved.DocumentID);
            Assert.Equal(asset.AssetID, directCharge.AssetID);
            Assert.Equal(asset.AssetNumber, directCharge.AssetNumber);
            Assert.Equal("Tires bought on the road", directCharge.Description);

            var repair = DirectChargeRepair.GetRepair(NewDirectChargeRepair(directCharge).RepairID);
            Assert.Equal(directCharge.DocumentID, repair.DocumentID);
            Assert.Equal(asset.AssetID, repair.AssetID);
            Assert.Equal("Engine/Oil Filter/Replace", repair.GroupComponentAction);
            // A second repair with the same values on the same direct charge is refused as
            // existing.
            var ex = Assert.Throws<DataPortalException>(() => NewDirectChargeRepair(directCharge));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // The repair is deleted first, then the direct charge it belongs to.
            repair.Delete();
            repair.Save();
            directCharge.Delete();
            directCharge.Save();
            ex = Assert.Throws<DataPortalException>(() => DirectCharge.GetDirectCharge(saved.DocumentID));
            Assert.Equal(ExceptionResources.DirectChargeGet, ex.BusinessException.Message);
        }

        [Fact]
        public void DirectChargeRepairIsEditedFromTheInstanceThatInsertedIt()
        {
            var repair = NewDirectChargeRepair(NewDirectCharge(TestData.NewAsset().AssetID));
            // Edits and saves the object returned by the insert, not a freshly fetched one, then
            // reads the stored value back.
            repair.IsBillable = false;
            repair.Save();
            Assert.False(DirectChargeRepair.GetRepair(repair.RepairID).IsBillable);
        }

        [Fact]
        public void AssetsOpenDirectChargeIsFound()
        {
            // A direct charge on another asset and a closed one on this asset sit beside the open
            // one, so the lookup must single out both asset and open status. All of them share the
            // lowest department.
            NewDirectCharge(TestData.NewAsset().AssetID);
            var asset = TestData.NewAsset();
            var closed = DirectCharge.GetDirectCharge(NewDirectCharge(asset.AssetID).DocumentID);
            closed.Status = "C";
            closed.Save();
            var open = NewDirectCharge(asset.AssetID);

            var found = DirectChargeInfo.GetInfo(open.DepartmentID, asset.AssetID);
            Assert.Equal(open.DocumentID, found.DocumentID);
            Assert.Equal(asset.AssetID, found.AssetID);
        }

        [Fact]
        public void PartsIssueOnADirectChargeTakesStock()
        {
            var directCharge = NewDirectCharge(TestData.NewAsset().AssetID);
            var repair = NewDirectChargeRepair(directCharge);
            var part = ReceivedPart("PTS");

            var issue = DirectChargePartsIssue.NewPartsIssue();
            issue.PartID = part.PartID;
            issue.RepairID = repair.RepairID;
            issue.DocumentID = directCharge.DocumentID;
            issue.MaintShopID = directCharge.MaintShopID;
            issue.Qty = 2m;
            // Thirty minutes back, which falls after the direct charge's InDate of an hour back.
            issue.TransactionDate = DateTime.Now.AddMinutes(-30);
            issue = issue.Save();

            Assert.Equal(2m, DirectChargePartsIssue.GetPartsIssue(issue.PartsIssueID).Qty);
            // Three left after issuing two means the received part is expected to start with five
            // in storeroom PTS, counted FIFO.
            Assert.Equal(3m, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
        }
    }
}
