/*
 * Drives work orders, repairs, notes, attachments, meter readings, direct charges and the search
 * lists through the business objects against the database, signed in as administrator in the
 * constructor. NewAsset inserts a bare asset row with raw SQL for tests that need only an asset
 * ID, while the search and meter tests use TestData.NewAsset. NewWorkOrder and NewRepair save and
 * return the stored objects, whose IDs later steps use. AddOtherCost adds an 80 cost with 10%
 * markup that the searches total to 88. Each test builds its own assets, departments and codes, so
 * single-row assertions rest on fresh rows, not on an empty database.
 */
using System;
using System.Data;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Maintenance;
using FASTER.BusinessInfo.Maintenance;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Work orders: a work order on an asset with its downtime and downtime statuses, a
    /// repair on it, a note, an attachment and the barcode image, and the status change to
    /// closed; the duplicate repair and the stale edit the code refuses. Each test makes its own
    /// asset (the asset table is the asset area's; a plain row is enough here). The
    /// advanced searches of work orders, direct charges and pending repairs, on assets of the
    /// user's organization (TestData.NewAsset). A meter reading saved with the work
    /// order, read back from the asset's meter readings. An asset's repairs and work
    /// orders are its own; a deleted work order's meter reading goes and the meter steps back.
    /// </summary>
    [Collection("Database")]
    public class WorkOrderTests
    {
        public WorkOrderTests()
        {
            // Each test starts as administrator, the user whose organizations and shops the
            // searches are limited to.
            TestConfiguration.SignInAsAdmin();
        }

        private static int NewAsset()
        {
            // The asset number is 12 uppercase hex digits of a new Guid, passed as @p_0, and
            // SELECT LAST_INSERT_ID() in the same batch returns the new AssetID; the other columns
            // take fixed values.
            return Convert.ToInt32(Scalar(
                "INSERT INTO asset.Asset (AssetNumber, AssetOrganization, AssetDepartment, AssetShop, Availability, Class, MakeID, ModelID) " +
                "VALUES (@p_0, 'ORG', 'ROADS', 'MN', 'AV', 'CLASS', 1, 1); SELECT LAST_INSERT_ID();",
                Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant()));
        }

        private static WorkOrder NewWorkOrder()
        {
            // Each call makes its own asset, so per-asset lists see only this work order.
            var workOrder = OpenWorkOrder(NewAsset());
            workOrder.Description = "Brakes squeal";
            // Save returns the stored work order with its DocumentID assigned.
            return workOrder.Save();
        }

        private static Repair NewRepair(WorkOrder workOrder, int repairGroupComponentActionID)
        {
            var repair = OpenRepair(workOrder);
            repair.RepairGroupComponentActionID = repairGroupComponentActionID;
            repair.IsBillable = true;
            return repair.Save();
        }

        [Fact]
        public void WorkOrderWithRepairNoteAndAttachmentIsClosed()
        {
            var saved = NewWorkOrder();
            // Fetched again so the assertions read the stored row, including the status
            // description.
            var workOrder = WorkOrder.GetWorkOrder(saved.DocumentID);
            Assert.Equal(saved.AssetID, workOrder.AssetID);
            Assert.Equal("Brakes squeal", workOrder.Description);
            Assert.Equal("Active", workOrder.StatusDesc);
            Assert.Null(workOrder.OutDate);

            // The first downtime interval opens at the in date, under the work order's status.
            var downtime = WorkOrderDowntime.Get(workOrder.DocumentID, null);
            Assert.Null(downtime.EndDateTime);
            Assert.True(downtime.IsDowntime);

            // Action 1 gives the group, component and action text asserted below, joined with
            // slashes.
            var repair = NewRepair(workOrder, 1);
            var fetched = Repair.GetRepair(repair.RepairID);
            Assert.Equal(workOrder.DocumentID, fetched.DocumentID);
            Assert.Equal(workOrder.AssetID, fetched.AssetID);
            Assert.Equal("Engine/Oil Filter/Replace", fetched.GroupComponentAction);

            var note = MaintNote.NewMaintNote();
            note.DocumentID = workOrder.DocumentID;
            note.MaintNoteSubject = "Parts";
            note.MaintNoteText = "Pads ordered";
            note = note.Save();
            Assert.Equal("Pads ordered", MaintNote.GetMaintNote(note.MaintNoteID).MaintNoteText);

            var attachment = WorkOrderAttachment.NewWorkOrderAttachment();
            attachment.DocumentID = workOrder.DocumentID;
            attachment.FileName = "photo";
            attachment.FileExtension = "png";
            attachment.AttachCategoryID = 1;
            attachment.Image = new byte[] { 1, 2, 3 };
            attachment = attachment.Save();
            // The attachment bytes come back unchanged through save and fetch.
            Assert.Equal(new byte[] { 1, 2, 3 }, WorkOrderAttachment.GetWorkOrderAttachment(attachment.AttachmentID).Image);

            // The barcode is its own object, keyed by the work order's document ID; its image is
            // read back through the work order.
            var barcode = BarcodeWorkOrder.Get(workOrder.DocumentID);
            barcode.BarcodeImage = new byte[] { 9, 8 };
            barcode.Save();
            Assert.Equal(new byte[] { 9, 8 }, WorkOrder.GetWorkOrder(workOrder.DocumentID).BarcodeImage);

            // Closing stamps the out date and moves the downtime on to the closed status.
            workOrder = WorkOrder.GetWorkOrder(workOrder.DocumentID);
            workOrder.Status = "C";
            workOrder.Save();
            var closed = WorkOrder.GetWorkOrder(workOrder.DocumentID);
            Assert.Equal("C", closed.Status);
            Assert.NotNull(closed.OutDate);
            // The original downtime interval, fetched by its own ID, now has an end time, while
            // the work order's current interval is no longer downtime.
            Assert.NotNull(WorkOrderDowntime.Get(downtime.WorkOrderDowntimeID).EndDateTime);
            Assert.False(WorkOrderDowntime.Get(workOrder.DocumentID, null).IsDowntime);
        }

        [Fact]
        public void SameRepairTwiceOnAWorkOrderIsRefused()
        {
            var workOrder = NewWorkOrder();
            NewRepair(workOrder, 2);
            // A second repair with the same action 2 on the same work order fails on the server
            // with the entity-exists message.
            var ex = Assert.Throws<DataPortalException>(() => NewRepair(workOrder, 2));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStaleWorkOrderIsRefused()
        {
            var saved = NewWorkOrder();
            var first = WorkOrder.GetWorkOrder(saved.DocumentID);
            // Two copies of the same row; saving the first makes the second out of date.
            var second = WorkOrder.GetWorkOrder(saved.DocumentID);
            first.Description = "First";
            first.Save();

            second.Description = "Second";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            // The message is the concurrency text formatted with the name WorkOrder, and the
            // stored description stays that of the first save.
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "WorkOrder"), ex.BusinessException.Message);
            Assert.Equal("First", WorkOrder.GetWorkOrder(saved.DocumentID).Description);
        }

        [Fact]
        public void RepairNoteIsKeptChangedAndDeletedOnItsRepair()
        {
            var repair = NewRepair(NewWorkOrder(), 1);
            var note = RepairNote.NewRepairNote();
            note.RepairID = repair.RepairID;
            note.RepairNoteSubject = "Tires";
            note.RepairNoteText = "Worn";
            note = note.Save();

            var fetched = RepairNote.GetRepairNote(note.RepairNoteID);
            fetched.RepairNoteText = "Replaced";
            fetched.Save();
            Assert.Equal("Replaced", RepairNoteInfo.GetInfo(note.RepairNoteID).RepairNoteText);
            Assert.Equal("Tires", RepairNoteInfoList.GetRepairNoteInfoList(repair.RepairID).Single().RepairNoteSubject);
            // RepairNoteExists takes the repair's DocumentID, which is the work order's ID, not
            // the repair ID.
            Assert.True(RepairNoteInfo.RepairNoteExists(repair.DocumentID));

            fetched = RepairNote.GetRepairNote(note.RepairNoteID);
            // Delete marks the note; the row goes at Save, leaving the repair's note list empty.
            fetched.Delete();
            fetched.Save();
            Assert.Empty(RepairNoteInfoList.GetRepairNoteInfoList(repair.RepairID));
        }

        [Fact]
        public void MeterReadingOfAWorkOrderIsReadBack()
        {
            // The meter is not needed here; the reading is checked through the work order's meter
            // info list and through WorkOrderMeterList on the fetched work order.
            var workOrder = WorkOrderWithAReading(out var meter);

            var reading = Assert.Single(WorkOrderMeterInfoList.GetInfoList(workOrder.DocumentID));
            Assert.Equal(41650, reading.Reading);
            Assert.Equal("Odometer", reading.MeterDesc);
            Assert.Equal(41650, Assert.Single(WorkOrder.GetWorkOrder(workOrder.DocumentID).WorkOrderMeterList).Reading);
        }

        [Fact]
        public void RepairsOfAnAssetAreThoseOfItsOwnWorkOrders()
        {
            var first = NewWorkOrder();
            var repair = NewRepair(first, 1);
            // A second work order on a different asset with the same action, which the asset
            // filter must leave out.
            NewRepair(NewWorkOrder(), 1);

            var row = Assert.Single(RepairInfoList.GetInfoListByAssetID(first.AssetID, false, null));
            Assert.Equal(repair.RepairID, row.RepairID);
        }

        [Fact]
        public void WorkOrdersOfAnAssetAreItsOwn()
        {
            // The first work order sits on its own asset, so only the second shows up under
            // second.AssetID.
            NewWorkOrder();
            var second = NewWorkOrder();

            var row = Assert.Single(WorkOrderInfoList.GetInfoList(second.AssetID));
            Assert.Equal(second.DocumentID, row.DocumentID);
        }

        [Fact]
        public void DeletedWorkOrderTakesItsMeterReadingAlong()
        {
            var workOrder = WorkOrderWithAReading(out var meter);
            // Before deletion, the meter's actual reading is the work order's 41650.
            Assert.Equal(41650, Business.Asset.AssetMeter.Get(meter.MeterID).ActualReading);

            workOrder = WorkOrder.GetWorkOrder(workOrder.DocumentID);
            // Delete followed by Save removes the work order, and with it its meter reading
            // transaction.
            workOrder.Delete();
            workOrder.Save();

            // The meter is back at the reading it had before the work order.
            var reading = Assert.Single(BusinessInfo.Asset.AssetMeterTransactionInfoList.GetInfoList(meter.MeterID));
            // Single shows that only the meter's own 41000 transaction is left.
            Assert.Equal(41000, reading.Reading);
            Assert.Equal(41000, Business.Asset.AssetMeter.Get(meter.MeterID).ActualReading);
        }

        /// <summary>
        /// A work order on a new asset whose odometer, read 41000 ten days ago, it reads at 41650.
        /// </summary>
        private static WorkOrder WorkOrderWithAReading(out Business.Asset.AssetMeter meter)
        {
            var asset = TestData.NewAsset();
            meter = Business.Asset.AssetMeter.NewAssetMeter();
            meter.AssetID = asset.AssetID;
            meter.MeterTypeID = 1;
            // Six digits hold both readings, 41000 and 41650.
            meter.Digit = 6;
            meter.ActualReading = 41000;
            // Dated ten days back, so the work order's reading is the later one.
            meter.TransactionDate = DateTime.Today.AddDays(-10);
            meter = meter.Save();

            var workOrder = OpenWorkOrder(asset.AssetID);
            // Added before the first Save, so the reading is stored together with the new work
            // order.
            workOrder.AddMeterReading(41650, meter.MeterID, 0, true, false, 1, (int)MeterSource.WorkOrder, false, string.Empty);
            return workOrder.Save();
        }

        private static void AddOtherCost(int documentID)
        {
            var cost = OtherCost.NewOtherCost();
            cost.DocumentID = documentID;
            cost.OtherCostTypeID = 1;
            cost.OtherCostCategoryID = 2;
            cost.Desc = "Tow";
            // Cost 80 with markup 0.1 gives 80 × 1.1 = 88, the TotalCost the search tests assert.
            cost.Cost = 80m;
            cost.Markup = 0.1m;
            cost.TransactionDate = DateTime.Now.AddHours(-1);
            cost.Save();
        }

        [Fact]
        public void AdvancedSearchFindsTheWorkOrderByTheTextOfItsNote()
        {
            // The search panel's inline SQL, limited to the user's organizations and
            // shops, totals each work order's costs (here an other cost of 80 with 10% markup).
            WorkOrder NotedWorkOrder(string noteText)
            {
                var workOrder = OpenWorkOrder(TestData.NewAsset().AssetID).Save();
                var note = MaintNote.NewMaintNote();
                note.DocumentID = workOrder.DocumentID;
                note.MaintNoteSubject = "Parts";
                note.MaintNoteText = noteText;
                note.Save();
                AddOtherCost(workOrder.DocumentID);
                return workOrder;
            }
            // An 8-character code makes the searched note text unique to this test.
            string text = Code(8);
            var noted = NotedWorkOrder("Pads ordered " + text);
            // A second work order with another code and the same cost, which the note search must
            // leave out.
            NotedWorkOrder("Pads fitted " + Code(8));

            // Searched on "Notes" for the code text. Single asserts that only the first work order
            // matches, and its total is the 88 from AddOtherCost.
            var list = WorkOrderSearchInfoList.GetInfoList(new WorkOrderSearchCriteria(string.Empty, false, false, string.Empty,
                string.Empty, null, string.Empty, 0, 0, "Notes", text, null, null, false));
            var row = Assert.Single(list);
            Assert.Equal(noted.DocumentID, row.DocumentID);
            Assert.Equal(88m, row.TotalCost);
            // One row stays under the row cap, so the list does not flag that it exceeds it.
            Assert.False(list.ExceedsMaxRecords);
        }

        [Fact]
        public void AdvancedSearchFindsTheDirectChargesOfADepartment()
        {
            DirectCharge NewDirectCharge(int? assetID, int departmentID)
            {
                var directCharge = DirectCharge.NewDirectCharge();
                directCharge.AssetID = assetID;
                directCharge.DepartmentID = departmentID;
                directCharge.MaintShopID = 1;
                directCharge.InDate = DateTime.Now.AddHours(-1);
                directCharge.BillCode = "STD";
                directCharge.Status = "A";
                directCharge.Description = "Tires bought on the road";
                return directCharge.Save();
            }
            string department = "D" + Code(8);
            // A new department named "D" plus a unique code, so the search by that name finds only
            // the charges made here. Its ID comes back from LAST_INSERT_ID.
            int searchedID = Convert.ToInt32(Scalar("INSERT INTO faster.TLDepartment (Department, DepartmentDesc) " +
                "VALUES (@p_0, 'Searched'); SELECT LAST_INSERT_ID();", department));
            var onAsset = NewDirectCharge(TestData.NewAsset().AssetID, searchedID);
            AddOtherCost(onAsset.DocumentID);
            var withoutAsset = NewDirectCharge(null, searchedID);
            // A third charge in department 1, which the department filter leaves out.
            NewDirectCharge(TestData.NewAsset().AssetID, 1);

            // Those without an asset come from a second select, limited by the user's shops only.
            var rows = DirectChargeSearchInfoList.GetInfoList(new DirectChargeSearchCriteria(department, true, false, string.Empty,
                string.Empty, null, string.Empty, 0, string.Empty, string.Empty, null, null, false)).OrderBy(r => r.DocumentID).ToList();
            // Once ordered by DocumentID, the assertion expects the charge on the asset, saved
            // first, ahead of the one without an asset. The first carries the 88 other cost; the
            // second has an empty asset number.
            Assert.Equal(new[] { onAsset.DocumentID, withoutAsset.DocumentID }, rows.Select(r => r.DocumentID));
            Assert.Equal(88m, rows[0].TotalCost);
            Assert.Equal(string.Empty, rows[1].AssetNumber);
        }

        [Fact]
        public void DirectChargeRepairGridCostsOnlyThePartsIssued()
        {
            var directCharge = SubletTests.NewDirectCharge(TestData.NewAsset().AssetID);
            // The SubletTests helpers make a direct charge on a new asset and a repair on it.
            var repair = SubletTests.NewDirectChargeRepair(directCharge);
            // Parts issued: 2 at 10.00; a sublet of 100.00 on the same repair.
            Scalar("INSERT INTO maint.PartsIssue (RepairID, DocumentID, PartID, Qty, TransactionDate, MaintShopID, UnitCost, " +
                "Markup, CreatedDate, ModifiedDate) VALUES (@p_0, @p_1, @p_2, 2, UTC_TIMESTAMP(), 1, 10, 0, UTC_TIMESTAMP(), " +
                "UTC_TIMESTAMP())", repair.RepairID, directCharge.DocumentID, ActivePart("Brake pad").Save().PartID);
            var sublet = Sublet.NewSublet();
            sublet.RepairID = repair.RepairID;
            sublet.VenderID = VendorTests.NewVendor().VendorID;
            sublet.PaymentTypeID = 1;
            sublet.DeliveredDate = DateTime.Today;
            sublet.InvoiceNumber = "INV" + Code(8);
            // A sublet of 100 on the same repair.
            sublet.SubTotalCost = 100m;
            sublet.Save();

            // The work-order grid counts parts and sublet, 20 + 100 = 120; the direct-charge grid
            // counts only the 20 in parts.
            Assert.Equal(120m, Assert.Single(RepairGridInfoList.GetInfoListForWorkOrder(directCharge.DocumentID, 0, 10, string.Empty)).RepairCost);
            Assert.Equal(20m, Assert.Single(RepairGridInfoList.GetInfoListForDirectCharge(directCharge.DocumentID, 0, 10, string.Empty)).RepairCost);
        }

        [Fact]
        public void PendingRepairSearchFindsTheRepairScheduledOnTheUsersLocalDay()
        {
            var asset = TestData.NewAsset();
            // Each call saves a pending repair on the same asset, with its own action and
            // estimated start.
            PendingRepair Scheduled(int repairGroupComponentActionID, DateTime start)
            {
                var pending = PendingRepair.NewPendingRepair();
                pending.MaintShopID = 1;
                pending.RepairReasonID = 1;
                pending.RepairScheduleID = 1;
                pending.RepairGroupComponentActionID = repairGroupComponentActionID;
                pending.AddAsset(asset.AssetID);
                pending.PendingRepairAssetList[0].EstimatedStartDate = start;
                return pending.Save();
            }
            // 02:00 UTC on 1 July is still 30 June in New York (time zone 2); 12:00 UTC is not.
            var lateEvening = Scheduled(1, new DateTime(2025, 7, 1, 2, 0, 0));
            // The second, at midday, falls on the next local day and must be left out.
            Scheduled(2, new DateTime(2025, 7, 1, 12, 0, 0));

            // Searched by the asset number for that local day with the scheduled filter, so only
            // the late-evening start matches.
            var row = Assert.Single(PendingRepairSearchInfoList.GetInfoList(new PendingRepairSearchCriteria(asset.AssetNumber, true,
                string.Empty, 0, 0, 0, string.Empty, 0, string.Empty, string.Empty, new DateTime(2025, 6, 30), string.Empty, false,
                (short)PendingRepairFilter.Scheduled, 2)));
            Assert.Equal(lateEvening.PendingRepairID, row.PendingRepairID);
            // The pending search joins group, component and action with spaced backslashes, unlike
            // the slashes in Repair.GroupComponentAction.
            Assert.Equal(@"Engine \ Oil Filter \ Replace", row.PendingRepairDesc);
        }
    }
}
