/*
 * Exercises asset-history postings and several other asset records end to end through the business
 * objects against a shared database. Each test works on an asset from NewAsset and on random
 * transaction IDs rather than on fixed rows. Postings go in through AssetHistory's static create
 * and delete commands and are read back as month totals of AssetHistoryInfo, with and without
 * markup. The other tests save CSLA objects and read them back through their info objects and
 * lists. Refusals surface as DataPortalException, whose message or BusinessException message is
 * compared with a resource string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using FASTER.BusinessInfo.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Asset history against the loaded database (db/62_asset_history.sql): work order and fuel postings
    /// through AssetHistory's commands into the asset's month row (asset.History, logged in
    /// asset.HistoryDetail so edits and deletes take them back), read through AssetHistoryInfo;
    /// warranties with a date term; warranty claims with notes, attachments and search;
    /// renumbering (AssetKeyChange) and department reassignment (AssetReassign); asset use
    /// (AssetUtilization, AssetOrgUtilization); acquisition planning with its e-mail list. Each
    /// test makes a fresh asset and fresh transaction IDs.
    /// </summary>
    [Collection("Database")]
    public class AssetHistoryTests
    {
        /// <summary>
        /// One generator shared by the whole class, so consecutive calls draw from one sequence
        /// instead of from separately created instances.
        /// </summary>
        private static readonly Random Ids = new Random();
        /// <summary>
        /// Posting date for the history tests, which March2024 reads back as month 3. Adding 5 days
        /// gives day 20, still inside that month, so both postings of the first test land in one
        /// month row.
        /// </summary>
        private static readonly DateTime March = new DateTime(2024, 3, 15);

        /// <summary>
        /// xUnit builds a new instance for every test, so this sign-in runs before each one.
        /// </summary>
        public AssetHistoryTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        private static int NewAssetID()
        {
            return NewAsset().AssetID;
        }

        /// <summary>
        /// Next excludes its upper bound, so IDs run from 100000000 to int.MaxValue - 1. Nothing
        /// checks them against the database, so a repeat across runs is unlikely but possible.
        /// </summary>
        private static int NewTransactionID()
        {
            return Ids.Next(100000000, int.MaxValue);
        }

        /// <summary>
        /// Reads the month row for month 3 of 2024. With isIncludeMarkup true, each posting's
        /// markup is added into the totals, as the assertions with true show.
        /// </summary>
        private static AssetHistoryInfo March2024(int assetID, bool isIncludeMarkup = false)
        {
            return AssetHistoryInfo.GetInfo(assetID, 3, 2024, false, isIncludeMarkup);
        }

        [Fact]
        public void WorkOrderCostsArePostedEditedAndTakenBack()
        {
            int assetID = NewAssetID();
            int laborID = NewTransactionID(), partsIssueID = NewTransactionID();

            // The first posting makes the month row, the second adds to it.
            AssetHistory.CreateWorkOrderHistory(assetID, March, 1, 100m, AssetHistoryCostType.Labor, laborID, false, 0m);
            // This part posting carries a markup of 0.25, while the labor posting above carries 0.
            AssetHistory.CreateWorkOrderHistory(assetID, March.AddDays(5), 1, 40m, AssetHistoryCostType.Part, partsIssueID, false, 0.25m);
            var history = March2024(assetID);
            // 140 is 100 of labor plus 40 of parts. Reason 1 counts as neither accident nor
            // maintenance, so both amounts go to repair cost.
            Assert.Equal(140m, history.RepairCost);
            Assert.Equal(100m, history.LaborCost);
            Assert.Equal(40m, history.PartCost);
            // With markup the part cost is 40 × (1 + 0.25) = 50.
            Assert.Equal(50m, March2024(assetID, true).PartCost);

            // An edit takes the labor's first amounts back before posting the new ones.
            AssetHistory.CreateWorkOrderHistory(assetID, March, 1, 80m, AssetHistoryCostType.Labor, laborID, true, 0m);
            // The part posting is taken back by its cost type and transaction ID alone, with no
            // amount or date.
            AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Part, partsIssueID);
            history = March2024(assetID);
            // The result is 80 and not 180, because the edit replaced the 100 labor posting rather
            // than adding to it, and the part's 40 is gone.
            Assert.Equal(80m, history.RepairCost);
            Assert.Equal(80m, history.LaborCost);
            Assert.Equal(0m, March2024(assetID, true).PartCost);
            // The two-argument GetInfo also reports 80 for this asset, whose only postings fall in
            // this month.
            Assert.Equal(80m, AssetHistoryInfo.GetInfo(assetID, false).RepairCost);
        }

        /// <summary>
        /// The repair reason picks the category: reason 901 is an accident reason, 902 a
        /// maintenance reason (db/62), 1 neither, which posts to repair cost.
        /// </summary>
        [Theory]
        [InlineData(901, 60, 0, 0, 0)]
        [InlineData(902, 0, 60, 0, 60)]
        [InlineData(1, 0, 0, 60, 60)]
        public void RepairReasonPicksTheHistoryCategory(int repairReasonID, int accident, int maintenance, int repair, int labor)
        {
            int assetID = NewAssetID();
            AssetHistory.CreateWorkOrderHistory(assetID, March, repairReasonID, 60m, AssetHistoryCostType.Labor, NewTransactionID(), false, 0m);

            // Each row posts 60 of labor. Under 901 it shows in AccidentCost alone, with LaborCost
            // left at 0. Under 902 and 1 it shows both in its category and in LaborCost.
            var history = March2024(assetID);
            Assert.Equal(accident, history.AccidentCost);
            Assert.Equal(maintenance, history.MaintenanceCost);
            Assert.Equal(repair, history.RepairCost);
            Assert.Equal(labor, history.LaborCost);
        }

        [Fact]
        public void FuelIsPostedWithItsQuantityAndTakenBack()
        {
            int assetID = NewAssetID();
            int fuelTransactionID = NewTransactionID();
            // The assertions read the quantity 20 back as QtyFuel2 and the markup total as 60 +
            // 1.5 = 61.5.
            AssetHistory.CreateFuelHistory(assetID, March, 60m, 20m, AssetHistoryDisbursementProductType.Fuel, fuelTransactionID, false, 2, 1.5m);

            var history = March2024(assetID);
            Assert.Equal(60m, history.FuelCost);
            Assert.Equal(20m, history.QtyFuel2);
            Assert.Equal(61.5m, March2024(assetID, true).FuelCost);

            // The fuel posting is taken back by its transaction ID alone.
            AssetHistory.DeleteFuelHistory(fuelTransactionID);
            Assert.Equal(0m, March2024(assetID).QtyFuel2);
        }

        [Fact]
        public void TakingBackAPostingThatWasNeverMadeIsRefused()
        {
            // The random ID has no posting to reverse. The expected message is compared on the
            // exception itself, not on BusinessException as in the other refusals.
            var ex = Assert.Throws<DataPortalException>(() => AssetHistory.DeleteWorkOrderHistory(AssetHistoryCostType.Labor, NewTransactionID()));
            Assert.Equal(ExceptionResources.AssetHistoryUpdateException, ex.Message);
        }

        /// <summary>
        /// Returns an unsaved warranty of type 1 and category 1, which list as Manufacturer and
        /// Powertrain. DateCycleID 1003 reads back as a Years cycle, so a 3-year term that started
        /// a year ago is still running. That is why the asset reports DateCycleUnderWarranty.
        /// </summary>
        private static AssetWarranty NewWarranty(int assetID)
        {
            var warranty = AssetWarranty.NewAssetWarranty();
            warranty.AssetID = assetID;
            warranty.AssetWarrantyTypeID = 1;
            warranty.AssetWarrantyCategoryID = 1;
            warranty.AssetWarrantyCost = 1200m;
            warranty.DeductibleCost = 100m;
            warranty.DateCycleID = 1003;
            warranty.WarrantyLength = 3;
            warranty.WarrantyDateStartDate = DateTime.UtcNow.Date.AddYears(-1);
            return warranty;
        }

        [Fact]
        public void WarrantyWithADateTermIsSavedListedAndEdited()
        {
            int assetID = NewAssetID();
            // The instance returned by Save carries the generated AssetWarrantyID.
            var warranty = NewWarranty(assetID).Save();
            Assert.True(warranty.AssetWarrantyID > 0);

            var listed = AssetWarrantyInfoList.GetInfoList(assetID, true).Single();
            Assert.Equal("Manufacturer", listed.AssetWarrantyType);
            Assert.Equal("Powertrain", listed.AssetWarrantyCategory);
            var term = AssetWarrantyCyclesInfoList.GetInfoList(assetID, warranty.AssetWarrantyID).Single();
            Assert.Equal("Years", term.WarrantyCycleTypeDesc);
            Assert.Equal(AssetUnderWarranty.DateCycleUnderWarranty, AssetWarrantyInfo.IsAssetUnderWarranty(assetID));

            // This edit goes through a freshly fetched instance; the next test edits the instance
            // the insert returned.
            var edited = AssetWarranty.Get(warranty.AssetWarrantyID);
            edited.AssetWarrantyCost = 1500m;
            edited.Save();
            Assert.Equal(1500m, AssetWarrantyInfo.GetInfo(warranty.AssetWarrantyID).AssetWarrantyCost);
        }

        [Fact]
        public void WarrantyIsEditedFromTheInstanceThatInsertedIt()
        {
            var warranty = NewWarranty(NewAssetID()).Save();
            // The second save must update the inserted row. A second insert would be refused,
            // because the type and category would then repeat on the asset.
            warranty.AssetWarrantyCost = 1500m;
            warranty.Save();
            Assert.Equal(1500m, AssetWarrantyInfo.GetInfo(warranty.AssetWarrantyID).AssetWarrantyCost);
        }

        [Fact]
        public void SecondWarrantyOfTheSameTypeAndCategoryIsRefused()
        {
            int assetID = NewAssetID();
            NewWarranty(assetID).Save();

            // Same asset, type and category as the saved warranty. The refusal arrives wrapped,
            // with EntityExist in BusinessException.
            var ex = Assert.Throws<DataPortalException>(() => NewWarranty(assetID).Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void AssetIsRenumberedAndReassigned()
        {
            var asset = NewAsset();
            // Renumbers the asset within organization FLT to a new number built from Code(10).
            var change = AssetKeyChange.NewAssetKeyChange();
            change.AssetID = asset.AssetID;
            change.OldOrganization = "FLT";
            change.OldNumber = asset.AssetNumber;
            change.NewOrganization = "FLT";
            change.NewNumber = "R" + Code(10);
            change = change.Save();
            // The saved key change carries the asset's serial number.
            Assert.Equal(asset.SerialNumber, change.SerialNumber);
            // Applying the change by number and organization returns true. After it, the new
            // number in FLT resolves to the same asset ID.
            Assert.True(AssetReassign.ReassignAssetByNumberOrganization(change));
            Assert.Equal(asset.AssetID, Asset.AssetNumberExists(change.NewNumber, "FLT"));

            // The department change record is saved first. Its ID is then passed along with the
            // asset IDs to move, and the call returns the IDs it moved.
            var reassign = AssetReassign.NewAssetReassign();
            reassign.OldDepartment = "ROADS";
            reassign.NewDepartment = "PARKS";
            reassign.ChangeComment = "Moved";
            reassign = reassign.Save();
            var moved = AssetReassign.ReassignAssetsByDepartment(reassign.AssetDepartmentChangeID, "ROADS", "PARKS", false, new List<int> { asset.AssetID });
            Assert.Equal(asset.AssetID, moved.Single());
            Assert.Equal("PARKS", Asset.AssetDepartmentGet(asset.AssetID));
        }

        [Fact]
        public void WarrantyClaimWithNoteAndAttachmentIsFoundAndCannotBeDeleted()
        {
            var asset = NewAsset();
            var claim = WarrantyClaim.NewWarrantyClaim();
            claim.AssetID = asset.AssetID;
            claim.DocumentID = 1;
            // Type 2 and category 2 read back as Extended and Body.
            claim.AssetWarrantyTypeID = 2;
            claim.AssetWarrantyCategoryID = 2;
            claim.VendorID = 1;
            claim.ClaimStatusID = 1;
            claim.ClaimCost = 350m;
            claim.SubmittedDate = DateTime.UtcNow.Date;
            claim.VendorWarrantyClaimNumber = Code(12);
            claim = claim.Save();

            var note = WarrantyClaimNote.NewWarrantyClaimNote();
            note.WarrantyClaimID = claim.WarrantyClaimID;
            note.WarrantyClaimNoteText = "Sent to the dealer";
            note.Save();

            var attachment = WarrantyClaimAttachment.NewWarrantyClaimAttachment();
            attachment.WarrantyClaimID = claim.WarrantyClaimID;
            attachment.FileName = "invoice";
            attachment.FileExtension = "pdf";
            attachment.AttachCategoryID = 1;
            // Three bytes are stored with FileSize set to match. Category 1 reads back as General.
            attachment.Image = new byte[] { 1, 2, 3 };
            attachment.FileSize = 3;
            attachment = attachment.Save();
            var stored = WarrantyClaimAttachment.Get(attachment.WarrantyClaimAttachmentID);
            Assert.Equal(new byte[] { 1, 2, 3 }, stored.Image);
            Assert.Equal("General", stored.CategoryName);

            // Searches by characters 2 to 7 of the asset number, with every other criterion 0 or
            // null. Substring(2, 6) needs an asset number of at least eight characters. Single()
            // expects exactly one claim to match.
            var found = WarrantyClaimSearchInfoList.GetInfoList(new WarrantyClaimSearchCriteria(false, 0, 0, 0, asset.AssetNumber.Substring(2, 6), null, 0, null, null, null, null, null)).Single();
            Assert.Equal(claim.WarrantyClaimID, found.WarrantyClaimID);
            Assert.Equal("Open", found.ClaimStatus);

            var read = WarrantyClaim.Get(claim.WarrantyClaimID);
            Assert.Equal(asset.AssetNumber, read.AssetNumber);
            Assert.Equal("Extended", read.AssetWarrantyType);
            Assert.Equal("Body", read.AssetWarrantyCategory);
            Assert.Equal("Sent to the dealer", WarrantyClaimNoteList.GetWarrantyClaimNoteList(claim.WarrantyClaimID).Single().WarrantyClaimNoteText);

            // Delete only marks the claim; the Save below runs the delete. The note and attachment
            // saved above still point at the claim, and the save is refused with the foreign-key
            // message.
            read.Delete();
            var ex = Assert.Throws<DataPortalException>(() => read.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);
        }

        [Fact]
        public void UtilizationIsSavedFoundAndGuardedAgainstStaleEdits()
        {
            var asset = NewAsset();
            string driver = "D" + Code(10);
            var use = AssetUtilization.NewAssetUtilization();
            use.AssetID = asset.AssetID;
            // A four-hour use, from 8:00 to 12:00 today.
            use.DateTimeOut = DateTime.Now.Date.AddHours(8);
            use.DateTimeIn = DateTime.Now.Date.AddHours(12);
            use.UtilizationAccountCodeID = 1;
            use.AssetUtilizationStatusID = 1;
            use.Driver = driver;
            use.RateType = "H";
            use.Rate = 12.5m;
            use = use.Save();

            // Searches by the first eight characters of the driver name, which are the D prefix
            // plus seven characters of Code(10). Status 1 reads back as Requested and account code
            // 1 as POOL.
            var found = AssetUtilizationInfoList.GetInfoList(new AssetUtilizationSearchCriteria(null, null, null, driver.Substring(0, 8), null, false)).Single();
            Assert.Equal(use.UtilizationID, found.UtilizationID);
            Assert.Equal(asset.AssetNumber, found.AssetNumber);
            Assert.Equal("Requested", found.AssetUtilizationStatus);
            Assert.Equal("POOL", found.UtilizationAccountCode);

            // Two copies of one row. Once first is saved, second still holds the row as it was
            // before. Its save is refused with the concurrency message, and the row keeps first's
            // status 2, read as Approved.
            var first = AssetUtilization.Get(use.UtilizationID);
            var second = AssetUtilization.Get(use.UtilizationID);
            first.AssetUtilizationStatusID = 2;
            first.Save();
            second.Comments = "Late";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetUtilization"), ex.BusinessException.Message);
            Assert.Equal("Approved", AssetUtilizationInfo.Get(use.UtilizationID).AssetUtilizationStatus);

            var month = AssetOrgUtilization.NewAssetOrgUtilization();
            month.AssetID = asset.AssetID;
            month.Year = 2024;
            // Month 13 is out of range, so the object is invalid before any save. Setting 3 below
            // makes it saveable.
            month.Month = 13;
            month.Org = "FLT";
            month.Miles = 420;
            Assert.False(month.IsValid);
            month.Month = 3;
            month.Save();
            Assert.Equal(420, AssetOrgUtilizationInfoList.GetInfoList(asset.AssetID).Single().Miles);
        }

        /// <summary>
        /// Returns an unsaved plan under the given number. Status 1 and purchase type 1 read back
        /// as Planned and Purchase, and make 1 reads back by its name.
        /// </summary>
        private static AcquisitionPlanning NewAcquisition(string number)
        {
            var plan = AcquisitionPlanning.NewAcquisitionPlanning();
            plan.AcquisitionNumber = number;
            plan.AcquisitionOrganization = "FLT";
            plan.AcquisitionDepartment = "ROADS";
            plan.AcquisitionStatusID = 1;
            plan.PurchaseTypeID = 1;
            plan.Qty = 4m;
            plan.Year = 2025;
            plan.MakeID = 1;
            plan.ModelID = 1;
            return plan;
        }

        [Fact]
        public void AcquisitionIsPlannedWithItsEmailListAndItsNumberIsUnique()
        {
            string number = "A" + Code(10);
            var plan = NewAcquisition(number);
            // The address is added to the child list before the plan's first save. It is saved
            // with the plan and read back as its only ExternalEmail.
            plan.AcquisitionEmailNotificationList.AddAcquisitionEmailNotification(0, null, "fleet@example.org");
            plan = plan.Save();

            var read = AcquisitionPlanning.Get(plan.AcquisitionID);
            Assert.Equal("Planned", read.AcquisitionStatusDesc);
            Assert.Equal("Purchase", read.PurchaseTypeDesc);
            Assert.Equal("Ford", read.Make);
            Assert.Equal("fleet@example.org", read.AcquisitionEmailNotificationList.Single().ExternalEmail);

            // A second plan under the same number is refused with EntityExist.
            var ex = Assert.Throws<DataPortalException>(() => NewAcquisition(number).Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }
    }
}
