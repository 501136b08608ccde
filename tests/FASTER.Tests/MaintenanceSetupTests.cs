/*
 * Runs the maintenance alert and repair-search tests against the database through the business
 * objects, with raw SQL through Scalar where a state is needed that the objects are not used to
 * set (an asset's status, a repair's status, SA and parts-issue rows). NewAlertCode and Import
 * feed most alert tests: the first saves an alert code and its repair mapping, and the second
 * saves an alert for an asset under that code. NewWorkOrder and NewRepair feed the search theory.
 * Tests in the Database collection run one at a time, so counts and searches read in one test are
 * not changed by another.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Helper;
using FASTER.Business.Maintenance;
using FASTER.Business.Maintenance.ShopFloorManager;
using FASTER.Business.Part;
using FASTER.BusinessInfo.Maintenance;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Maintenance setup (db/74_maintenance_setup.sql): alert codes with their repair
    /// mapping, imported alerts opening a pending repair, repeats counted on
    /// the open alert, the pending repair search, and the searches through stored procedures
    /// (potential repairs, part issues, direct charges, certifications, outstanding repairs). Each
    /// test makes its own assets (make 1) and alert codes under fresh names; repair 3 is
    /// Brakes/Pads/Replace, reason 1 Breakdown.
    /// </summary>
    [Collection("Database")]
    public class MaintenanceSetupTests
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so this sign-in runs before
        /// every test and all saves and fetches below run under the admin identity.
        /// </summary>
        public MaintenanceSetupTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Every alert code made by NewAlertCode maps to this repair group/component/action.
        /// Pending repairs, repairs and the refusal of a second pending repair are all checked
        /// against it.
        /// </summary>
        private const int BrakePads = 3;

        /// <summary>A manufacturer's alert code for make 1 that opens a repair.</summary>
        private static AlertLookup NewAlertCode()
        {
            // The code is saved first because the mapping needs its generated AlertCodeID.
            // IsAutoCreateRepair, together with the billable mapping to BrakePads (reason 1,
            // schedule 1), lets an imported alert of this code open a pending repair. Every call
            // maps to the same repair, and the refusal test depends on that.
            var lookup = AlertLookup.NewAlertLookup();
            lookup.AlertCode = "SPN" + Code(8);
            lookup.AlertDescription = "Brake pad wear";
            lookup.AlertSourceID = (int)AlertSource.Manufacturer;
            lookup.MakeID = 1;
            lookup.IsAutoCreateRepair = true;
            lookup = lookup.Save();

            var mapping = AlertRepairMapping.NewAlertRepairMapping();
            mapping.AlertCodeID = lookup.AlertCodeID;
            mapping.RepairGroupComponentActionID = BrakePads;
            mapping.RepairReasonID = 1;
            mapping.RepairScheduleID = 1;
            mapping.IsBillable = true;
            mapping.Save();
            return lookup;
        }

        private static Alert Import(int assetID, string alertCode, DateTime at)
        {
            // Only the asset, code and date are set. The saved copy that is returned carries what
            // the save decided: IsRejected with its ErrorReason, and the PendingRepairID it
            // opened, which is 0 when none was opened.
            var alert = Alert.NewAlert();
            alert.AssetID = assetID;
            alert.AlertCode = alertCode;
            alert.AlertDate = at;
            return alert.Save();
        }

        [Fact]
        public void AlertOpensAPendingRepairAndRepeatsAreCounted()
        {
            var asset = NewAsset();
            var code = NewAlertCode();
            // This alert is dated three hours before the repeat imported below, so it is the
            // earlier of the two.
            var first = Import(asset.AssetID, code.AlertCode, DateTime.Now.AddHours(-3));
            Assert.False(first.IsRejected);
            Assert.True(first.PendingRepairID > 0);

            // The pending repair takes its repair code and reason from the alert code's mapping.
            // It lists exactly one asset, the one that raised the alert.
            var pending = PendingRepair.Get(first.PendingRepairID);
            Assert.Equal(BrakePads, pending.RepairGroupComponentActionID);
            Assert.Equal(1, pending.RepairReasonID);
            Assert.Equal(asset.AssetID, pending.PendingRepairAssetList.Single().AssetID);

            // The same code again on the asset counts on the open alert instead of a new one.
            var again = Import(asset.AssetID, code.AlertCode, DateTime.Now);
            // A fetch by asset returns the single open alert. Its ID is the first one's, and an
            // OccurrenceCount of 2 shows the repeat was counted on it. The pending repair is the
            // first one's, and the description is the alert code's.
            var info = AlertInfo.GetInfo(new AlertCriteria { AssetID = asset.AssetID, IncludePendingRepair = true });
            Assert.Equal(first.AlertID, info.AlertID);
            Assert.Equal(2, info.OccurrenceCount);
            Assert.Equal(first.PendingRepairID, info.PendingRepairID);
            Assert.Equal("Brake pad wear", info.Description);

            // The pending repair search finds it by the asset number, whole or in part.
            var found = PendingRepairSearchInfoList.GetInfoList(asset.AssetNumber, true).Single();
            Assert.Equal(first.PendingRepairID, found.PendingRepairID);
            Assert.Equal(1, found.AssetAssigned);
            Assert.Single(PendingRepairSearchInfoList.GetInfoList(asset.AssetNumber.Substring(2, 6), false),
                p => p.PendingRepairID == first.PendingRepairID);
        }

        [Fact]
        public void AlertRepeatedAfterAClearedOneCountsOnTheOpenOne()
        {
            var asset = NewAsset();
            var code = NewAlertCode();
            // The alert is imported, fetched back as an editable object by its ID, and marked
            // cleared. The asset then has a cleared alert of this code.
            var cleared = Alert.Get(new AlertCriteria { AlertID = Import(asset.AssetID, code.AlertCode, DateTime.Now.AddHours(-3)).AlertID });
            cleared.IsCleared = true;
            cleared.Save();

            // Imported after the clear, this alert stands on its own rather than counting on the
            // cleared one. The import after it must return this alert's ID, and the count of 2
            // covers only these two imports.
            var open = Import(asset.AssetID, code.AlertCode, DateTime.Now.AddHours(-2));
            var again = Import(asset.AssetID, code.AlertCode, DateTime.Now);
            Assert.Equal(open.AlertID, again.AlertID);
            Assert.Equal(2, AlertInfo.GetInfo(new AlertCriteria { AlertID = open.AlertID }).OccurrenceCount);
        }

        [Fact]
        public void PendingRepairTheAssetAlreadyWaitsForIsRefused()
        {
            var asset = NewAsset();
            // The import opens a pending repair for BrakePads on the asset, so the pending repair
            // built by hand below asks for the same repair on the same asset.
            Import(asset.AssetID, NewAlertCode().AlertCode, DateTime.Now);

            var pending = PendingRepair.NewPendingRepair();
            pending.MaintShopID = 1;
            pending.RepairReasonID = 1;
            pending.RepairScheduleID = 1;
            pending.RepairGroupComponentActionID = BrakePads;
            pending.AddAsset(asset.AssetID);
            // The duplicate is refused during the data portal save. The business exception inside
            // DataPortalException carries the EntityExist text.
            var ex = Assert.Throws<DataPortalException>(() => pending.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // A second alert code for the same repair is taken in without a second pending repair.
            var other = Import(asset.AssetID, NewAlertCode().AlertCode, DateTime.Now);
            Assert.Equal(0, other.PendingRepairID);
            Assert.Single(PendingRepairSearchInfoList.GetInfoList(asset.AssetNumber, true));
        }

        [Theory]
        [InlineData("C", true, "Asset is closed or disposed off.")]
        [InlineData("A", false, "Alert is not provided.")]
        public void AlertOnAClosedAssetOrWithoutACodeIsRejected(string assetStatus, bool withCode, string reason)
        {
            var asset = NewAsset();
            // The status is written straight to the table, with @p_0 and @p_1 bound to the
            // arguments in order. Row "C" keeps a valid code, so only the status can cause the
            // rejection; row "A" passes a null code instead.
            Scalar("UPDATE asset.Asset SET AssetStatus = @p_0 WHERE AssetID = @p_1", assetStatus, asset.AssetID);
            var alert = Import(asset.AssetID, withCode ? NewAlertCode().AlertCode : null, DateTime.Now);
            Assert.True(alert.IsRejected);
            Assert.Equal(reason, alert.ErrorReason);
            // A rejected alert is not stored, so maint.Alert has no row for the asset. COUNT(*) is
            // compared as a long through Convert.ToInt64.
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM maint.Alert WHERE AssetID = @p_0", asset.AssetID)));
        }

        [Fact]
        public void NotificationMessageIsEditedFromTheInstanceThatInsertedIt()
        {
            var code = NewAlertCode();
            // The message belongs to its alert code through AlertCodeID. "[Asset Number]" is
            // stored as the literal text given.
            var message = AlertNotificationMessage.NewAlertNotificationMessage();
            message.AlertCodeID = code.AlertCodeID;
            message.Message = "Brake pads on [Asset Number]. need replacing";
            message = message.Save();

            // The edit is made on the object Save returned. The fetch by AlertCodeID must then
            // show the edited text, not the first one.
            message.Message = "Brake pads on [Asset Number]. are worn";
            message.Save();
            Assert.Equal("Brake pads on [Asset Number]. are worn", AlertNotificationMessage.Get(code.AlertCodeID).Message);
        }

        [Fact]
        public void NotificationMessagesAreListedByAlertCode()
        {
            var code = NewAlertCode();
            // Both codes get a message with the same text. Listing by the first code's text must
            // return only that code's message, so the list is filtered by code, not by message.
            foreach (var codeID in new[] { code.AlertCodeID, NewAlertCode().AlertCodeID })
            {
                var message = AlertNotificationMessage.NewAlertNotificationMessage();
                message.AlertCodeID = codeID;
                message.Message = "Brake pads on [Asset Number]. are worn";
                message.Save();
            }

            var listed = AlertNotificationMessageList.GetAlertNotificationMessages(code.AlertCode).Single();
            Assert.Equal(code.AlertCodeID, listed.AlertCodeID);
        }

        [Fact]
        public void AlertCodeMappingIsDeletedBesideAnotherOfItsCode()
        {
            // Two assets' alerts of one code, each mapped to the code; the second alert's mapping goes.
            var code = NewAlertCode();
            var first = Import(NewAsset().AssetID, code.AlertCode, DateTime.Now);
            var second = Import(NewAsset().AssetID, code.AlertCode, DateTime.Now);
            var criteria = new AlertMappingCriteria { AlertCodeID = code.AlertCodeID };
            // The list holds one mapping per imported alert of the code. After the second alert's
            // entry is taken out with Remove, DeleteAlertMappings gets the list with its first two
            // arguments null. Only the first alert's mapping may remain afterwards.
            var mappings = AlertCodeMappingList.GetAlertCodeMappingList(criteria);
            mappings.Remove(mappings.Single(m => m.AlertID == second.AlertID));
            BusinessHelper.DeleteAlertMappings(null, null, mappings);
            Assert.Equal(first.AlertID, AlertCodeMappingList.GetAlertCodeMappingList(criteria).Single().AlertID);
        }
        [Fact]
        public void SaRepairComponentIsDeletedWithItsLinks()
        {
            // The repair component an SA stands for, under the SA group, with one action.
            int saID = new Random().Next(100000, int.MaxValue);
            int componentID = Convert.ToInt32(Scalar("INSERT INTO faster.TLRepairComponent (Component, ComponentDesc, SaID) " +
                "VALUES (@p_0, 'SA component', @p_1); SELECT LAST_INSERT_ID();", saID.ToString(), saID));
            int groupComponentID = Convert.ToInt32(Scalar("INSERT INTO faster.TLRepairGroupComponent (RepairGroupID, RepairComponentID) " +
                "VALUES (1, @p_0); SELECT LAST_INSERT_ID();", componentID));
            Scalar("INSERT INTO faster.TLRepairGroupComponentAction (RepairGroupComponentID, RepairActionID) VALUES (@p_0, 2)", groupComponentID);

            // One call by SaID must remove the whole chain. Each level is counted by the ID its
            // insert returned, and every count must be zero.
            TLRepairComponent.DeleteSATLRepair(saID);
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM faster.TLRepairComponent WHERE SaID = @p_0", saID)));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM faster.TLRepairGroupComponent WHERE RepairComponentID = @p_0", componentID)));
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM faster.TLRepairGroupComponentAction WHERE RepairGroupComponentID = @p_0", groupComponentID)));
        }

        /// <summary>
        /// An SA code added with its repair code in one step: a new component under a fresh code, or
        /// an existing component taken over; either way tied to the SA, under group SA, action PER.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void SaIsAddedWithItsRepairCode(bool existingComponent)
        {
            string code = Code(8);
            // With existingComponent, a component under the code is inserted first and its ID is
            // passed in. Otherwise 0 asks for a new component under the code. Either way the
            // component carries the code, which the lookup by code below relies on.
            int componentID = existingComponent ? Convert.ToInt32(Scalar("INSERT INTO faster.TLRepairComponent (Component, ComponentDesc) " +
                "VALUES (@p_0, @p_1); SELECT LAST_INSERT_ID();", code, "Taken over " + code)) : 0;
            var sa = TLSa.NewTLSa();
            sa.Sa = "SA " + code;
            TLSa.AddSaAndRepairComponent(sa, code, "SA " + code, componentID);

            // The component found by code holds the new SA's SaID, whose Sa text and Component
            // must match. The repair code is then found through group "SA" and action "PER", and
            // it must carry the component's description and the action text "Perform".
            var component = TLRepairComponentInfo.GetInfo(code);
            Assert.Equal(sa.Sa, TLSaInfo.GetInfo(component.SaID.Value).Sa);
            Assert.Equal(code, TLSaInfo.GetInfo(component.SaID.Value).Component);
            var groupComponent = TLRepairGroupComponentInfo.GetInfo(TLRepairGroupInfo.GetInfo("SA", null).RepairGroupID, component.RepairComponentID);
            var repairCode = TLRepairGroupComponentActionInfo.GetInfo(groupComponent.RepairGroupComponentID, TLRepairActionInfo.GetInfo("PER").RepairActionID, null);
            Assert.Equal(component.ComponentDesc, repairCode.ComponentDesc);
            Assert.Equal("Perform", repairCode.ActionDesc);
        }

        [Fact]
        public void SaWithAComponentCodeInUseIsRefusedAndNotKept()
        {
            var sa = TLSa.NewTLSa();
            sa.Sa = "SA " + Code(8);
            // The test relies on a component with code "001" already existing. The refusal comes
            // back as ComponentAlreadyExistForAddSA, and no row of the SA may be left in
            // faster.TLSa.
            var ex = Assert.Throws<DataPortalException>(() => TLSa.AddSaAndRepairComponent(sa, "001", "SA " + Code(8), 0));
            Assert.Equal(StringResources.ComponentAlreadyExistForAddSA, ex.BusinessException.Message);
            Assert.Equal(0L, Convert.ToInt64(Scalar("SELECT COUNT(*) FROM faster.TLSa WHERE Sa = @p_0", sa.Sa)));
        }

        private static WorkOrder NewWorkOrder(int assetID)
        {
            // OpenWorkOrder's result is given a description and saved. The saved copy is returned,
            // and its DocumentID is what the searches and repairs use.
            var workOrder = OpenWorkOrder(assetID);
            workOrder.Description = "Searched";
            return workOrder.Save();
        }

        /// <summary>A billable, unscheduled breakdown repair on the work order, then put in the status.</summary>
        private static Repair NewRepair(WorkOrder workOrder, int repairGroupComponentActionID, RepairStatus status)
        {
            // The repair is saved to get its RepairID, and then its status is set by SQL rather
            // than through the repair object. The returned object still holds the values from its
            // own save, not the status written afterwards.
            var repair = OpenRepair(workOrder);
            repair.RepairGroupComponentActionID = repairGroupComponentActionID;
            repair.IsBillable = true;
            repair = repair.Save();
            Scalar("UPDATE maint.Repair SET RepairStatusID = @p_0 WHERE RepairID = @p_1", (int)status, repair.RepairID);
            return repair;
        }

        /// <summary>Each search makes its row and finds it by the whole text (exact) or a part of it.</summary>
        [Theory]
        [InlineData("PotentialRepair", true)]
        [InlineData("PotentialRepair", false)]
        [InlineData("PartIssue", true)]
        [InlineData("PartIssue", false)]
        [InlineData("DirectCharge", true)]
        [InlineData("DirectCharge", false)]
        [InlineData("Outstanding", true)]
        [InlineData("Outstanding", false)]
        [InlineData("Certification", true)]
        public void SearchFindsItsRowByTheWholeTextOrAPart(string search, bool exact)
        {
            // Each case builds its own rows and runs one search. Single() fails if the search
            // finds no row or more than one.
            var asset = NewAsset();
            // With exact the whole value is searched. Otherwise six characters from index 2 are
            // used: "ABCDEFGHIJ" gives "CDEFGH".
            Func<string, string> text = whole => exact ? whole : whole.Substring(2, 6);
            switch (search)
            {
                case "PotentialRepair":
                {
                    // A completed repair is the kind this search lists, as the last test checks.
                    // RepairDesc joins reason, group, component, action, billable and schedule
                    // with "/".
                    var repair = NewRepair(NewWorkOrder(asset.AssetID), BrakePads, RepairStatus.Completed);
                    var found = PotentialRepairSearchInfoList.GetInfoList(
                        new PotentialRepairSearchCriteria(exact, text(asset.AssetNumber), 0, null)).Single();
                    Assert.Equal(repair.RepairID, found.RepairID);
                    Assert.Equal("Fleet [FLT]", found.OrganizationEx);
                    Assert.Equal("Breakdown/Brakes/Pads/Replace/Billable/Unscheduled", found.RepairDesc);
                    break;
                }
                case "PartIssue":
                {
                    var repair = NewRepair(NewWorkOrder(asset.AssetID), BrakePads, RepairStatus.Open);
                    var part = ActivePart("Brake pad");
                    part.PartNumber = "PI-" + Code(10);
                    part = part.Save();
                    // The issue is inserted straight into maint.PartsIssue. Qty 2 at UnitCost 10
                    // with Markup 0.25 gives IssuePrice 10 × 1.25 = 12.5 and ExtendedCost 2 × 12.5
                    // = 25.
                    int issueID = Convert.ToInt32(Scalar("INSERT INTO maint.PartsIssue (RepairID, DocumentID, PartID, Qty, TransactionDate, " +
                        "MaintShopID, UnitCost, Markup, CreatedDate, ModifiedDate) VALUES (@p_0, @p_1, @p_2, 2, UTC_TIMESTAMP(), 1, 10, 0.25, " +
                        "UTC_TIMESTAMP(), UTC_TIMESTAMP()); SELECT LAST_INSERT_ID();", repair.RepairID, repair.DocumentID, part.PartID));
                    var found = PartIssueSearchInfoList.GetInfoList(
                        new PartIssueSearchCriteria { PartNumber = text(part.PartNumber), ExactMatchFlag = exact }).Single();
                    Assert.Equal(issueID, found.PartIssueID);
                    Assert.Equal(asset.AssetNumber, found.AssetNumber);
                    Assert.Equal(12.5m, found.IssuePrice);
                    Assert.Equal(25m, found.ExtendedCost);
                    break;
                }
                case "DirectCharge":
                {
                    // A department under a fresh code, so the search by department text can only
                    // find this one charge. Status "A" is shown as "Active [A]".
                    string department = "D" + Code(8);
                    int departmentID = Convert.ToInt32(Scalar("INSERT INTO faster.TLDepartment (Department, DepartmentDesc) " +
                        "VALUES (@p_0, 'Searched'); SELECT LAST_INSERT_ID();", department));
                    var directCharge = DirectCharge.NewDirectCharge();
                    directCharge.AssetID = asset.AssetID;
                    directCharge.DepartmentID = departmentID;
                    directCharge.MaintShopID = 1;
                    directCharge.InDate = DateTime.Now.AddHours(-1);
                    directCharge.BillCode = "STD";
                    directCharge.Status = "A";
                    directCharge.Description = "Searched";
                    directCharge = directCharge.Save();
                    var found = DirectChargeSearchInfoList.GetInfoList(text(department), exact).Single();
                    Assert.Equal(directCharge.DocumentID, found.DocumentID);
                    Assert.Equal("Active [A]", found.StatusDescEx);
                    break;
                }
                case "Outstanding":
                {
                    // A repair put in Working status is outstanding. The search returns it with
                    // its work order's DocumentID as WorkOrderNumber.
                    var repair = NewRepair(NewWorkOrder(asset.AssetID), BrakePads, RepairStatus.Working);
                    var found = OutstandingSearchInfoList.GetInfoList(
                        new OutstandingSearchCriteria { SearchString = text(asset.AssetNumber), ExactMatchFlag = exact }).Single();
                    Assert.Equal(repair.RepairID, found.RepairID);
                    Assert.Equal(repair.DocumentID, found.WorkOrderNumber);
                    Assert.Equal("Working", found.RepairStatus);
                    break;
                }
                case "Certification":
                {
                    // Only the exact row runs this case, because the search goes by PersonID, not
                    // by text. Certification 1 is added for today with no end date, and its name
                    // is shown as "Brakes".
                    var person = Person.NewPerson();
                    person.FirstName = "Cert";
                    person.LastName = Code(10);
                    person.EmployeeTitle = "Mechanic";
                    person.TimeZoneID = 1;
                    person = person.Save();
                    var list = PersonCertificationList.NewPersonCertificationList();
                    list.AddPersonCertificationItem(1, person.PersonID, DateTime.Today, null);
                    list.Save();
                    var found = PersonCertificationSearchInfoList.GetInfoList(
                        new CertificationSearchCriteria(person.PersonID, null, null, null, false)).Single();
                    Assert.Equal("Cert " + person.LastName, found.PersonFullName);
                    Assert.Equal("Brakes", found.CertificationName);
                    break;
                }
            }
        }

        [Fact]
        public void DirectChargePartNumberSearchCountsEachIssueOnce()
        {
            var asset = NewAsset();
            var directCharge = SubletTests.NewDirectCharge(asset.AssetID);
            var repair = SubletTests.NewDirectChargeRepair(directCharge);
            var part = ActivePart("Brake pad").Save();
            // Two issues of the part, 2 at 10.00 each: 40.00 in all.
            for (int i = 0; i < 2; i++)
                Scalar("INSERT INTO maint.PartsIssue (RepairID, DocumentID, PartID, Qty, TransactionDate, MaintShopID, UnitCost, " +
                    "Markup, CreatedDate, ModifiedDate) VALUES (@p_0, @p_1, @p_2, 2, UTC_TIMESTAMP(), 1, 10, 0, UTC_TIMESTAMP(), " +
                    "UTC_TIMESTAMP())", repair.RepairID, directCharge.DocumentID, part.PartID);

            // The criteria give the asset number, the part number field name and the part's
            // number. A TotalCost of 40 means each of the two issues is counted once; 80 would
            // mean each was counted twice.
            var found = DirectChargeSearchInfoList.GetInfoList(new DirectChargeSearchCriteria(string.Empty, true, false, string.Empty,
                string.Empty, null, asset.AssetNumber, 0, "FASTER Part Number", part.PartNumber, null, null, false)).Single();
            Assert.Equal(directCharge.DocumentID, found.DocumentID);
            Assert.Equal(40m, found.TotalCost);
        }

        [Fact]
        public void PotentialRepairSearchListsCompletedRepairsOnly()
        {
            // One work order gets a completed BrakePads repair and an open repair of code 1. The
            // search by the work order's DocumentID with null text must return only the completed
            // one. ExceedsMaxRecords stays false for so small a result.
            var workOrder = NewWorkOrder(NewAsset().AssetID);
            var completed = NewRepair(workOrder, BrakePads, RepairStatus.Completed);
            NewRepair(workOrder, 1, RepairStatus.Open);
            var found = PotentialRepairSearchInfoList.GetInfoList(new PotentialRepairSearchCriteria(true, null, workOrder.DocumentID, null));
            Assert.Equal(completed.RepairID, found.Single().RepairID);
            Assert.False(found.ExceedsMaxRecords);
        }
    }
}
