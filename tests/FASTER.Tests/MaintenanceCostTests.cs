/*
 * Tests the maintenance-cost and customer-portal business objects against the loaded database by
 * building rows, saving them, fetching them back and asserting on what comes out. Private helpers
 * make the prerequisite rows, mostly through the TestData helpers imported statically, with unique
 * names from Code(n), so tests never collide on the shared database. Several helpers chain: an
 * asset feeds a work order, which feeds a repair, which feeds a parts issue against a stocked
 * part. Refusals are checked two ways: a broken business rule surfaces as a CSLA
 * ValidationException on Save, while a refusal raised during the save arrives as a
 * DataPortalException whose BusinessException carries the original message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.Business.Inventory;
using FASTER.Business.Part;
using FASTER.Business.CustomerPortal;
using FASTER.Business.Maintenance;
using FASTER.Business.Maintenance.ServicePlanner;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.CustomerPortal;
using FASTER.BusinessInfo.Helper;
using FASTER.BusinessInfo.Maintenance;
using FASTER.BusinessInfo.Maintenance.ServicePlanner;
using FASTER.BusinessInfo.Part;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Maintenance costs against the loaded database (db/71_maintenance_costs.sql). The customer
    /// portal: its configuration, portal requests with their services, customer appointments at a
    /// shop. Maintenance: repair rules and the task list search, task templates, person
    /// certifications, parts under warranty, the work order quick search. A work order's
    /// parts issues are its own. Each test makes its own
    /// rows (assets in organization FLT as seeded in db/60_asset.sql) under fresh names; portal
    /// service item 1 and certification 1 are seeded.
    /// </summary>
    [Collection("Database")]
    public class MaintenanceCostTests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for every test, so this constructor signs in
        /// as admin before each test, ahead of any business call it makes.
        /// </summary>
        public MaintenanceCostTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Portal service item ID, passed as the service to add and later compared to
        /// RequestServiceList's RepairRequestID; it shares the value 1 with Brakes but names a
        /// different kind of row.
        /// </summary>
        private const int OilChange = 1;
        /// <summary>
        /// Certification ID passed to AddPersonCertificationItem; the certification tests rely on
        /// its two-year validity, since the expiry asserted is the certification date plus two
        /// years.
        /// </summary>
        private const int Brakes = 1;

        /// <summary>
        /// Returns an unsaved request so a test can add services or break a rule before calling
        /// Save. The fixed RequestDate lets a later assertion compare the stored value exactly, and
        /// the random part of the last name keeps each request distinct.
        /// </summary>
        private static Request NewRequest(int assetID)
        {
            var request = Request.NewRequest(assetID);
            request.AssetID = assetID;
            request.MaintShopID = 1;
            request.RequestDate = new DateTime(2026, 5, 4, 9, 30, 0);
            request.FirstName = "Dana";
            request.LastName = "Driver " + Code(6);
            request.Email = "dana@example.org";
            request.Phone = "555-0100";
            return request;
        }

        /// <summary>
        /// Saves and returns an appointment in WaitingForFleet status; the overlap test calls it
        /// twice on one asset and shop to set up a clash.
        /// </summary>
        private static CustomerAppointment NewAppointment(int assetID, int maintShopID, DateTime at)
        {
            var appointment = CustomerAppointment.NewCustomerAppointment();
            appointment.AssetID = assetID;
            appointment.MaintShopID = maintShopID;
            appointment.CustomerAppointmentStatusID = (int)CustomerAppointmentStatus.WaitingForFleet;
            appointment.CustomerAppointmentDateTime = at;
            appointment.CustomerAppointmentNote = "Brakes squeal";
            return appointment.Save();
        }

        /// <summary>A shop whose appointments last an hour.</summary>
        private static TLMaintShop NewShop()
        {
            // MaintShop is a three-character code and AppointmentDefaultDuration is in minutes:
            // the overlap test shows a 10:00 appointment blocking 10:30 but not 11:00. Capacity 4
            // is read back later through TLMaintShopInfo.
            var shop = TLMaintShop.NewTLMaintShop();
            shop.MaintShop = Code(3);
            shop.MaintShopDesc = "Shop " + Code(12);
            shop.TimeZoneID = 1;
            shop.AppointmentDefaultDuration = 60;
            shop.AppointmentCapacity = 4;
            return shop.Save();
        }

        /// <summary>A rule for repair 2 (engine oil filter inspection) on one asset, with a named task.</summary>
        private static RepairRelation NewRule(int assetID, string taskName)
        {
            // The rule is scoped by asset, so its value row carries only the asset ID and its
            // organization is FLT. The task is saved without a step number and comes back as step
            // 1. Saving two such rules for one asset is refused with EntityExist.
            var rule = RepairRelation.NewRepairRelation();
            rule.RelationByID = (int)RelationBy.Asset;
            rule.RepairGroupComponentActionID = 2;
            rule.AddRepairRelationValue(assetID, null, null, null, null);
            rule.AddRepairRelationOrganization("FLT");
            var task = RepairRelationTask.NewChildRepairRelationTask();
            task.TaskName = taskName;
            task.Instruction = "Look for leaks";
            rule.RepairRelationTaskList.Add(task);
            return rule.Save();
        }

        /// <summary>
        /// Saves a work order opened through OpenWorkOrder; the fixed description is not asserted
        /// anywhere, and the quick search finds the order by its asset number.
        /// </summary>
        private static WorkOrder NewWorkOrder(int assetID)
        {
            var workOrder = OpenWorkOrder(assetID);
            workOrder.Description = "Search me";
            return workOrder.Save();
        }

        /// <summary>
        /// A saved person with a unique last name, so certification lists read by PersonID hold
        /// only what the test adds.
        /// </summary>
        private static Person NewPerson()
        {
            var person = Person.NewPerson();
            person.FirstName = "Cert";
            person.LastName = Code(10);
            person.EmployeeTitle = "Mechanic";
            person.TimeZoneID = 1;
            return person.Save();
        }

        /// <summary>
        /// AddTask takes the task ID, the step number and the instruction, as later assertions
        /// show: tasks 1 and 2 sit at steps 1 and 2. The organization code is fresh, so the
        /// template's organization list holds exactly one row.
        /// </summary>
        private static TaskTemplate NewTemplate()
        {
            var template = TaskTemplate.NewTaskTemplate();
            template.TemplateName = "Template " + Code(12);
            template.TemplateDesc = "Inspection steps";
            template.AddTask(1, 1, "Check the tyres");
            template.AddTask(2, 2, "Check the lights");
            template.AddOrganization(Code(3));
            return template.Save();
        }

        /// <summary>A repair on a new work order of a new asset, opened two hours ago.</summary>
        internal static Repair NewRepair()
        {
            // Builds asset, work order and repair in one chain, saves the repair, then fetches it
            // again by RepairID. NewIssue reads DocumentID, MaintShopID and AssetID from that
            // returned repair.
            return Repair.GetRepair(OpenRepair(NewWorkOrder(NewAsset().AssetID)).Save().RepairID);
        }

        /// <summary>A part in MSR stocked with 5 @ 10.00 plus a core deposit.</summary>
        internal static Part NewStockedPart()
        {
            // Returns the part without re-fetching it; only PartID and PartNumber are used later.
            // The stock receipt is dated a day back, so its quantity of 5 is on hand before issues
            // dated an hour ago.
            var part = ActivePart("Brake pad").Save();
            TransactionHelper.CreateInventoryInTransaction(InventoryTransactionType.StockReceive, DateTime.UtcNow.AddDays(-1), part.PartID, 1, 5m, 10m, 0, 0);
            // The receipt charged a core deposit of 15.00 a part (other charge type 1).
            Scalar("INSERT INTO inventory.TransactionOtherCharge (TransactionID, OtherChargeTypeID, Qty, UnitCost, TaxCost) VALUES (@p_0, 1, 5, 15, 0)",
                TransactionInfoList.GetInfoList(part.PartID, 1, (int)InventoryTransactionType.StockReceive).Single().TransactionID);
            // Five at 10.00 are available under FIFO; tests take 1 or 2 from this stock and check
            // what remains.
            return part;
        }

        /// <summary>
        /// Returns the issue unsaved so a test can attach a warranty or expect a refusal on Save.
        /// The 0.25 markup reaches the asset history but not CalculatePartIssueCost: 50.00 of cost
        /// shows as 62.50 in the history.
        /// </summary>
        internal static PartsIssue NewIssue(Repair repair, int partID, decimal qty, DateTime at)
        {
            var issue = PartsIssue.NewPartsIssue();
            issue.PartsID = partID;
            issue.RepairID = repair.RepairID;
            issue.DocumentID = repair.DocumentID;
            issue.MaintShopID = repair.MaintShopID;
            issue.Qty = qty;
            issue.Markup = 0.25m;
            issue.TransactionDate = at;
            return issue;
        }

        /// <summary>
        /// Traces one issue through cost, stock, deposit, history and a partial return, the cost
        /// checks reading the database after each save.
        /// </summary>
        [Fact]
        public void PartsIssueTakesStockOntoTheRepairAndTheAssetHistory()
        {
            // The repair's work order was opened two hours ago, so an issue dated one hour ago
            // falls inside the window the date rules allow.
            var repair = NewRepair();
            var part = NewStockedPart();
            var at = DateTime.Now.AddHours(-1);
            var issue = NewIssue(repair, part.PartID, 2m, at);
            // The warranty's InQty matches the two parts issued, and the saved issue reads it
            // back.
            issue.IssueWarranty.AssetID = repair.AssetID;
            issue.IssueWarranty.PartID = part.PartID;
            issue.IssueWarranty.VendorID = 1;
            issue.IssueWarranty.InQty = 2m;
            // The returned object carries the new PartsIssueID that the fetches and cost lookups
            // below use.
            issue = issue.Save();

            var saved = PartsIssue.GetPartsIssue(issue.PartsIssueID);
            Assert.Equal(2m, saved.Qty);
            Assert.Equal(10m, saved.UnitCost);
            Assert.Equal(part.PartNumber, saved.PartNumber);
            Assert.Equal(2m, saved.IssueWarranty.InQty);
            // 5 received minus 2 issued leaves 3 available under FIFO.
            Assert.Equal(3m, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
            // The receipt's core-deposit charge follows the issued parts: two deposits at 15.00
            // each become one charge row on the issue.
            var deposit = saved.PartIssueOtherChargeList.Single();
            Assert.True(deposit.IsCoreDeposit);
            Assert.Equal(2m, deposit.Qty);
            Assert.Equal(15m, deposit.UnitCost);

            // 2 @ 10.00 and their deposits of 15.00 each; the history adds the 25% markup.
            Assert.Equal(50m, BussinessInfoHelper.CalculatePartIssueCost(issue.PartsIssueID));
            // 50.00 with the 25% markup gives 62.50 for the UTC month of the issue date.
            Assert.Equal(62.5m, History(repair, at).PartCost);

            // One comes back to the storeroom as a returned part: the issue's cost and history follow.
            saved.CurrentReturnToInventoryQty = 1m;
            // Together with CurrentReturnToInventoryQty, this makes the next save record a
            // ReturnFromInventory transaction tied to the issue.
            saved.ReturnedDate = DateTime.Now;
            saved = saved.Save();
            // The transaction lookup is keyed by part, issue ID and transaction type; exactly one
            // return of quantity 1 must exist.
            Assert.Equal(1m, TransactionInfoList.GetInfoList(part.PartID, issue.PartsIssueID, (int)InventoryTransactionType.ReturnFromInventory).Single().Qty);
            Assert.Equal(1m, PartsIssue.GetPartsIssue(issue.PartsIssueID).NetIssuedQty);
            // 1 @ 10.00 plus one 15.00 deposit is 25.00; with the 25% markup the history drops to
            // 31.25.
            Assert.Equal(25m, BussinessInfoHelper.CalculatePartIssueCost(issue.PartsIssueID));
            Assert.Equal(31.25m, History(repair, at).PartCost);
        }

        /// <summary>
        /// Two issues from the same stocked part land on two different work orders, so the list is
        /// filtered by document, not by part.
        /// </summary>
        [Fact]
        public void WorkOrderListsItsOwnPartsIssues()
        {
            var repair = NewRepair();
            var part = NewStockedPart();
            var issue = NewIssue(repair, part.PartID, 1m, DateTime.Now.AddHours(-1)).Save();
            // The second repair belongs to a new work order, so this issue must not show up in the
            // first work order's list.
            NewIssue(NewRepair(), part.PartID, 1m, DateTime.Now.AddHours(-1)).Save();

            var issues = PartsIssueInfoList.GetInfoList(repair.DocumentID);
            Assert.Equal(issue.PartsIssueID, issues.Single().PartsIssueID);
            // With true as the second argument, the first work order lists nothing, even though
            // one issue is saved on it.
            Assert.Empty(PartsIssueInfoList.GetInfoList(repair.DocumentID, true));
        }

        /// <summary>
        /// The repair opened two hours ago: 3 hours back is before the work order opened and gets
        /// the in-date message naming "Work Order"; 2 hours ahead is in the future and gets the
        /// current-date message.
        /// </summary>
        [Theory]
        [InlineData(-3)]
        [InlineData(2)]
        public void PartsIssueDatedOutsideTheWorkOrderIsRefused(int hours)
        {
            var repair = NewRepair();
            var part = NewStockedPart();
            var issue = NewIssue(repair, part.PartID, 1m, DateTime.Now.AddHours(hours));
            var ex = Assert.Throws<ValidationException>(() => issue.Save());
            // The in-date message is a format string filled with "Work Order"; the future-date
            // message is used as it stands.
            Assert.Contains(hours < 0 ? string.Format(StringResources.PartIssueInDateValidation, "Work Order") : StringResources.PartIssueCurrentDateValidation, ex.Message);
            // The refused save took nothing from stock: all 5 units are still available.
            Assert.Equal(5m, TransactionInfoList.GetAvailableQty(part.PartID, (int)CostingMethodType.FIFO));
        }

        private static AssetHistoryInfo History(Repair repair, DateTime at)
        {
            // The history row is chosen by asset and by the UTC month and year of the issue date,
            // so a local time near midnight at month end still finds the row the save wrote.
            return AssetHistoryInfo.GetInfo(repair.AssetID.Value, at.ToUniversalTime().Month, at.ToUniversalTime().Year, false, true);
        }

        /// <summary>
        /// Portal configuration is fetched with a parameterless Get, so each test edits the same
        /// row, and values from an earlier run are overwritten here.
        /// </summary>
        [Fact]
        public void PortalConfigurationGivesBackWhatWasPutIn()
        {
            // A three-letter code fits the organization length limit checked in the test below.
            string organization = Code(3);
            var configuration = PortalConfiguration.Get();
            configuration.Organization = organization;
            configuration.PageTitle = "Portal " + Code(8);
            configuration.IsLoaner = true;
            configuration.Thumbnail = new byte[] { 1, 2, 3 };
            configuration.ThumbnailExtension = "png";
            // Adds the organization to the configuration's organization list, which is asserted
            // after the reload.
            configuration.InsertPortalOrganizationConfiguration(configuration.ConfigurationID, organization);
            configuration.Save();

            var saved = PortalConfiguration.Get();
            Assert.Equal(configuration.PageTitle, saved.PageTitle);
            Assert.Equal(organization, saved.Organization);
            Assert.True(saved.IsLoaner);
            // xUnit compares the arrays element by element, so the thumbnail bytes must come back
            // unchanged in order.
            Assert.Equal(new byte[] { 1, 2, 3 }, saved.Thumbnail);
            Assert.Contains(saved.PortalOrganizationConfigurationList, o => o.Organization == organization);
            // The read-only info object reads the same saved title as the editable one.
            Assert.Equal(configuration.PageTitle, PortalConfigurationInfo.GetInfo().PageTitle);
        }

        /// <summary>
        /// Each case breaks one rule: "ABCD" is four characters against a three-character limit,
        /// and an empty page title is missing. Both are caught before any data access, so the
        /// exception is ValidationException.
        /// </summary>
        [Theory]
        [InlineData("ABCD", "Portal", "Organization can not exceed 3 characters")]
        [InlineData("ABC", "", "Page Title required")]
        public void PortalConfigurationBreakingARuleIsRefused(string organization, string pageTitle, string message)
        {
            var configuration = PortalConfiguration.Get();
            configuration.Organization = organization;
            configuration.PageTitle = pageTitle;
            var ex = Assert.Throws<ValidationException>(() => configuration.Save());
            Assert.Contains(message, ex.Message);
        }

        [Fact]
        public void RequestWithServicesGivesBackWhatWasPutIn()
        {
            var asset = NewAsset();
            var request = NewRequest(asset.AssetID);
            // ServiceASAP's stored description comes back as "Service ASAP".
            request.RequestUrgencyID = (int)RequestUrgency.ServiceASAP;
            // Adding a service returns true when it was accepted; the final assertion shows it
            // returns false once the asset's saved open request already holds it.
            Assert.True(request.AddRequestService(OilChange, false));
            request.AddRequestOtherService("Wash the cab", false);
            request = request.Save();

            var saved = Request.Get(request.RequestID);
            Assert.Equal(asset.AssetNumber, saved.AssetNumber);
            // Assets made by NewAsset belong to organization FLT, displayed as "Fleet [FLT]".
            Assert.Equal("Fleet [FLT]", saved.OrganizationEx);
            Assert.Equal(new DateTime(2026, 5, 4, 9, 30, 0), saved.RequestDate);
            Assert.Equal("Service ASAP", saved.RequestUrgencyDesc);
            Assert.Equal(OilChange, saved.RequestServiceList.Single().RepairRequestID);
            Assert.Equal("Wash the cab", saved.RequestOtherServiceList.Single().OtherServiceDesc);
            // The info lookup is keyed by request and service item; service item 1 is the seeded
            // oil change in the engine group.
            var info = RequestInfo.GetInfo(request.RequestID, OilChange, null);
            Assert.Equal("Oil change", info.PortalServiceItemDesc);
            Assert.Equal("Engine", info.GroupDesc);
            // The asset's request list counts 2 for this one request holding one service and one
            // other service.
            Assert.Equal(2, RequestInfoList.GetInfoList(asset.AssetID).Count);

            // The asset's open request holds the service already: it is not asked for twice.
            Assert.False(NewRequest(asset.AssetID).AddRequestService(OilChange, false));
        }

        /// <summary>
        /// Each case breaks one contact rule. The phone of four "555-0100" groups joined by hyphens
        /// is 35 characters, over the 30 allowed.
        /// </summary>
        [Theory]
        [InlineData("", "dana@example.org", "555-0100", "First Name required")]
        [InlineData("Dana", "", "555-0100", "Email required")]
        [InlineData("Dana", "dana@example.org", "555-0100-555-0100-555-0100-555-0100", "Phone can not exceed 30 characters")]
        public void RequestMissingContactIsRefused(string firstName, string email, string phone, string message)
        {
            // The request is built fresh on a new asset, so only the contact field in the case
            // breaks a rule.
            var request = NewRequest(NewAsset().AssetID);
            request.FirstName = firstName;
            request.Email = email;
            request.Phone = phone;
            var ex = Assert.Throws<ValidationException>(() => request.Save());
            Assert.Contains(message, ex.Message);
        }

        /// <summary>
        /// A service added to a request that was fetched, not newly built, must be inserted as a
        /// child on save.
        /// </summary>
        [Fact]
        public void ServiceIsAddedToAFetchedRequest()
        {
            var request = NewRequest(NewAsset().AssetID).Save();
            var fetched = Request.Get(request.RequestID);
            Assert.True(fetched.AddRequestService(OilChange, false));
            fetched.Save();
            Assert.Equal(OilChange, Request.Get(request.RequestID).RequestServiceList.Single().RepairRequestID);
        }

        [Fact]
        public void ServiceTheAssetHasOpenIsRefused()
        {
            var asset = NewAsset();
            // Both requests exist only in memory, so each AddRequestService accepts oil change;
            // the clash appears only when the second one is saved.
            var first = NewRequest(asset.AssetID);
            var second = NewRequest(asset.AssetID);
            first.AddRequestService(OilChange, false);
            second.AddRequestService(OilChange, false);
            first.Save();

            // The second request was begun before the first was saved: its save learns of it.
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            // Only the first request reached the database; the refused one left no row for the
            // asset.
            Assert.Single(RequestInfoList.GetInfoList(asset.AssetID));
        }

        /// <summary>
        /// Checks optimistic concurrency first, then deletion.
        /// </summary>
        [Fact]
        public void StaleRequestIsRefusedAndRequestIsDeletedWithItsServices()
        {
            var request = NewRequest(NewAsset().AssetID);
            request.AddRequestService(OilChange, false);
            request.AddRequestOtherService("Wash", false);
            request = request.Save();
            // Two independent copies of the same saved request; saving the first changes the
            // stored row under the second.
            var first = Request.Get(request.RequestID);
            var second = Request.Get(request.RequestID);
            first.Comment = "Call first";
            first.Save();

            second.Comment = "Call later";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            // The concurrency message is a format string filled with the entity name "Request".
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Request"), ex.BusinessException.Message);

            var leaving = Request.Get(request.RequestID);
            // In CSLA, Delete only marks the object; the Save that follows removes the request and
            // its services.
            leaving.Delete();
            leaving.Save();
            // Fetching a removed request fails with the RequestGet message rather than returning
            // an empty object.
            ex = Assert.Throws<DataPortalException>(() => Request.Get(request.RequestID));
            Assert.Equal(ExceptionResources.RequestGet, ex.BusinessException.Message);
        }

        /// <summary>
        /// Round-trips an appointment three days ahead at 10:00 on a new shop, with contact person
        /// 1.
        /// </summary>
        [Fact]
        public void AppointmentGivesBackWhatWasPutIn()
        {
            var asset = NewAsset();
            var shop = NewShop();
            var at = DateTime.Today.AddDays(3).AddHours(10);
            var appointment = CustomerAppointment.NewCustomerAppointment();
            appointment.AssetID = asset.AssetID;
            appointment.MaintShopID = shop.MaintShopID;
            appointment.CustomerAppointmentStatusID = (int)CustomerAppointmentStatus.Confirmed;
            appointment.CustomerAppointmentDateTime = at;
            appointment.CustomerAppointmentNote = "Brakes squeal";
            appointment.CustomerAppointmentContactList.AddCustomerAppointmentContactItem(1);
            appointment = appointment.Save();

            var saved = CustomerAppointment.Get(appointment.CustomerAppointmentID);
            Assert.Equal(at, saved.CustomerAppointmentDateTime);
            Assert.Equal(asset.AssetNumber, saved.AssetNumber);
            // MaintShopDescEx is the shop description followed by its code in brackets.
            Assert.Equal(string.Format("{0} [{1}]", shop.MaintShopDesc, shop.MaintShop), saved.MaintShopDescEx);
            Assert.Equal("Confirmed", saved.CustomerAppointmentStatusDesc);
            Assert.Equal(1, saved.CustomerAppointmentContactList.Single().PersonID);

            // The criteria take the shop ID as a string; the shop is new, so its only appointment
            // is this one.
            var found = CustomerAppointmentInfoList.GetInfoList(new CustomerAppointmentCriteria { MaintShopID = shop.MaintShopID.ToString() });
            // The appointment row carries the shop's 60-minute default duration.
            Assert.Equal(60, found.Single().AppointmentDefaultDuration);
            Assert.Equal(4, TLMaintShopInfo.GetInfo(shop.MaintShopID).AppointmentCapacity);
        }

        [Fact]
        public void AppointmentWithAContactIsSavedTwice()
        {
            var asset = NewAsset();
            var shop = NewShop();
            var appointment = CustomerAppointment.NewCustomerAppointment();
            appointment.AssetID = asset.AssetID;
            appointment.MaintShopID = shop.MaintShopID;
            appointment.CustomerAppointmentStatusID = (int)CustomerAppointmentStatus.Confirmed;
            appointment.CustomerAppointmentDateTime = DateTime.Today.AddDays(4).AddHours(10);
            appointment.CustomerAppointmentNote = "Brakes squeal";
            appointment.CustomerAppointmentContactList.AddCustomerAppointmentContactItem(1);
            appointment = appointment.Save();

            // The returned object saves again: no false concurrency error, no second contact insert.
            appointment.CustomerAppointmentNote = "Brakes squeal loudly";
            appointment = appointment.Save();
            var saved = CustomerAppointment.Get(appointment.CustomerAppointmentID);
            Assert.Equal("Brakes squeal loudly", saved.CustomerAppointmentNote);
            Assert.Equal(1, saved.CustomerAppointmentContactList.Single().PersonID);
        }

        /// <summary>
        /// The first appointment runs from 10:00 for the shop's 60 minutes; the second starts at
        /// 12:00 and is then moved.
        /// </summary>
        [Fact]
        public void OverlappingAppointmentOfTheAssetIsRefused()
        {
            var asset = NewAsset();
            var shop = NewShop();
            var ten = DateTime.Today.AddDays(2).AddHours(10);
            NewAppointment(asset.AssetID, shop.MaintShopID, ten);
            // Re-fetched so the object being edited is a saved appointment, not the returned new
            // one.
            var other = CustomerAppointment.Get(NewAppointment(asset.AssetID, shop.MaintShopID, ten.AddHours(2)).CustomerAppointmentID);

            // 10:30 falls inside 10:00–11:00 on the same asset, so the save is refused.
            other.CustomerAppointmentDateTime = ten.AddMinutes(30);
            var ex = Assert.Throws<DataPortalException>(() => other.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // Right after the first appointment's hour is free.
            other.CustomerAppointmentDateTime = ten.AddHours(1);
            Assert.Equal(ten.AddHours(1), other.Save().CustomerAppointmentDateTime);
        }

        [Fact]
        public void RepairRuleGivesBackWhatWasPutInAndIsFound()
        {
            var asset = NewAsset();
            string taskName = "Task " + Code(10);
            // Fetched by ID so the lists below come from the database, not from the saved object.
            var rule = RepairRelation.Get(NewRule(asset.AssetID, taskName).RepairRelationID);
            Assert.Equal(asset.AssetID, rule.RepairRelationValueList.Single().AssetID);
            Assert.Equal("FLT", rule.RepairRelationOrganizationList.Single().Organization);
            var task = rule.RepairRelationTaskList.Single();
            Assert.Equal(taskName, task.TaskName);
            Assert.Equal(1, task.StepNumber);

            // The criteria filter on organization FLT, the asset number and the first 8 characters
            // of the task name ("Task " plus three code characters), so a partial task name still
            // finds the rule.
            var found = TaskListSearchInfoList.GetInfoList(new TaskListSearchCriteria(false, 0, "FLT", 0, 0, 0, null, 0, 0, false,
                null, asset.AssetNumber, taskName.Substring(0, 8))).Single();
            Assert.Equal(rule.RepairRelationID, found.RepairRelationID);
            Assert.Equal("Fleet [FLT]", found.AllOrganization);
            // Repair 2 is described as group, component and action joined by " / ".
            Assert.Equal("Engine / Oil Filter / Inspect", found.RepairDesc);

            // A task template step names the rule's task.
            var template = TaskTemplate.NewTaskTemplate();
            template.TemplateName = "Template " + Code(12);
            // The rule task's ID is used as the template step's task ID.
            template.AddTask(task.RepairRelationTaskID, 1, "From the rule");
            template = template.Save();
            Assert.Equal(taskName, TaskTemplateTaskInfoList.GetInfoList(template.TaskTemplateID).Single().TaskName);
        }

        [Fact]
        public void RepairRuleOverlappingAnotherIsRefused()
        {
            // The second NewRule call repeats the repair and the asset of the first.
            var asset = NewAsset();
            string taskName = "Task " + Code(10);
            var rule = NewRule(asset.AssetID, taskName);

            // Another rule for the same repair on the same asset.
            var ex = Assert.Throws<DataPortalException>(() => NewRule(asset.AssetID, "Other " + Code(8)));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // The same task name twice on one rule.
            var edit = RepairRelation.Get(rule.RepairRelationID);
            var again = RepairRelationTask.NewChildRepairRelationTask();
            again.TaskName = taskName;
            edit.RepairRelationTaskList.Add(again);
            ex = Assert.Throws<DataPortalException>(() => edit.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            // The refused save left the rule with its single original task.
            Assert.Single(RepairRelation.Get(rule.RepairRelationID).RepairRelationTaskList);
        }

        /// <summary>
        /// Changing the relation type and the repair of a saved rule, and of a saved part kit, must
        /// persist on re-save.
        /// </summary>
        [Fact]
        public void RepairRuleAndPartKitKeepTheirEditedRepairAndRelation()
        {
            var rule = RepairRelation.Get(NewRule(NewAsset().AssetID, "Task " + Code(10)).RepairRelationID);
            rule.RelationByID = (int)RelationBy.Class;
            rule.RepairGroupComponentActionID = 3;
            rule.Save();
            var savedRule = RepairRelation.Get(rule.RepairRelationID);
            Assert.Equal((int)RelationBy.Class, savedRule.RelationByID);
            Assert.Equal(3, savedRule.RepairGroupComponentActionID);

            var kit = PartList.NewPartList();
            kit.RelationByID = (int)RelationBy.Asset;
            kit.RepairGroupComponentID = 1;
            // The kit is saved and fetched again, so the edits below change an existing row.
            kit = PartList.Get(kit.Save().PartListID);
            kit.RelationByID = (int)RelationBy.Class;
            kit.RepairGroupComponentID = 2;
            kit.Save();
            var savedKit = PartList.Get(kit.PartListID);
            Assert.Equal((int)RelationBy.Class, savedKit.RelationByID);
            Assert.Equal(2, savedKit.RepairGroupComponentID);
        }

        /// <summary>
        /// Certification 1 lasts two years: certified on 2026-01-15, it expires on 2028-01-15, and
        /// the results list reports the same expiry.
        /// </summary>
        [Fact]
        public void PersonCertificationsGiveBackWhatWasPutIn()
        {
            var person = NewPerson();
            var certified = new DateTime(2026, 1, 15);
            var results = new List<CertificationAssignmentResult>();
            // A list can be saved without reading anything first; the person is new, so GetList
            // returns one item.
            var list = PersonCertificationList.NewPersonCertificationList();
            list.AddPersonCertificationItem(Brakes, person.PersonID, certified, results);
            list.Save();

            var saved = PersonCertificationList.GetList(person.PersonID.ToString()).Single();
            Assert.Equal(certified, saved.CertificationDate);
            Assert.Equal(certified.AddYears(2), saved.ExpiryDate);
            Assert.Equal(StringResources.NewCertificationAdded, results.Single().Result);
            Assert.Equal(certified.AddYears(2), results.Single().ExpiryDate);
        }

        /// <summary>
        /// With -1, last year's certification is still valid, so adding today's only reports
        /// AlreadyExists and one row remains. With -3, it expired a year ago, so the renewal adds a
        /// second row.
        /// </summary>
        [Theory]
        [InlineData(-1, false)]
        [InlineData(-3, true)]
        public void CertificationIsRenewedOnlyOnceExpired(int yearsAgo, bool renewed)
        {
            var person = NewPerson();
            var first = PersonCertificationList.NewPersonCertificationList();
            // A null results list is accepted when no report is needed.
            first.AddPersonCertificationItem(Brakes, person.PersonID, DateTime.Today.AddYears(yearsAgo), null);
            first.Save();

            var results = new List<CertificationAssignmentResult>();
            var list = PersonCertificationList.GetList(person.PersonID.ToString());
            list.AddPersonCertificationItem(Brakes, person.PersonID, DateTime.Today, results);
            list.Save();
            Assert.Equal(renewed ? StringResources.CertificationRenewed : StringResources.CertificationAlreadyExists, results.Single().Result);
            Assert.Equal(renewed ? 2 : 1, PersonCertificationList.GetList(person.PersonID.ToString()).Count);

            // A new list holding a live certification again is refused on save.
            var again = PersonCertificationList.NewPersonCertificationList();
            again.AddPersonCertificationItem(Brakes, person.PersonID, DateTime.Today, null);
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        /// <summary>
        /// The exact full asset number finds the work order; exact without its first two characters
        /// finds nothing; a non-exact search on that shorter text still finds it.
        /// </summary>
        [Theory]
        [InlineData(true, 0, 1)]
        [InlineData(true, 2, 0)]
        [InlineData(false, 2, 1)]
        public void WorkOrderQuickSearchMatchesExactlyOrByPart(bool exact, int skip, int found)
        {
            var asset = NewAsset();
            var workOrder = NewWorkOrder(asset.AssetID);
            // Substring(skip) needs asset numbers of at least two characters.
            var list = WorkOrderSearchInfoList.GetInfoList(asset.AssetNumber.Substring(skip), exact);
            Assert.Equal(found, list.Count);
            Assert.All(list, w => Assert.Equal(workOrder.DocumentID, w.DocumentID));
            Assert.All(list, w => Assert.Equal("Active", w.StatusDesc));
            Assert.False(list.ExceedsMaxRecords);
        }

        /// <summary>
        /// An other cost is saved on the work order and posted to the asset's other-cost history,
        /// a second one in the same month added to the same row.
        /// </summary>
        [Fact]
        public void OtherCostIsSavedOnTheWorkOrder()
        {
            // The asset is new, so the history sum below holds only this test's costs.
            int assetID = NewAsset().AssetID;
            var workOrder = NewWorkOrder(assetID);
            var cost = OtherCost.NewOtherCost();
            cost.DocumentID = workOrder.DocumentID;
            cost.OtherCostTypeID = 1;
            cost.OtherCostCategoryID = 2;
            cost.Desc = "Tow " + Code(8);
            cost.Cost = 80m;
            cost.Markup = 0.1m;
            // Dated within the work order, which OpenWorkOrder opens in the past.
            cost.TransactionDate = DateTime.Now.AddHours(-1);
            cost = cost.Save();

            var saved = OtherCost.GetOtherCost(cost.OtherCostID);
            Assert.Equal(cost.Desc, saved.Desc);
            Assert.Equal(80m, saved.Cost);
            var info = OtherCostInfoList.GetInfoList(workOrder.DocumentID).Single();
            Assert.Equal("Road Service", info.OtherCostCategoryDesc);
            // The markup value is 80.00 × 0.1 = 8.00.
            Assert.Equal(8m, info.MarkupOtherCostValue);

            var second = OtherCost.NewOtherCost();
            second.DocumentID = workOrder.DocumentID;
            second.OtherCostTypeID = 1;
            second.OtherCostCategoryID = 1;
            second.Desc = "Tax " + Code(8);
            second.Cost = 20m;
            // The second cost carries the same date, so both post into the same month of the asset
            // history.
            second.TransactionDate = cost.TransactionDate;
            second.Save();
            // 80 + 20 = 100: the history adds the raw costs without the markup.
            Assert.Equal(100m, Convert.ToDecimal(Scalar("SELECT COALESCE(SUM(OtherCost), 0) FROM asset.History WHERE AssetID = @p_0", assetID)));
        }

        /// <summary>
        /// InQty 4 less OutQty 1 leaves 3 available; the date and meter expiries are read back in
        /// the test below.
        /// </summary>
        private static IssueWarranty NewWarranty(int partID)
        {
            var warranty = IssueWarranty.NewIssueWarranty();
            warranty.AssetID = NewAsset().AssetID;
            warranty.PartID = partID;
            warranty.VendorID = 1;
            warranty.InQty = 4m;
            warranty.OutQty = 1m;
            warranty.WarrantyDateCycle.DateCycleID = 1;
            warranty.WarrantyDateCycle.ExpireDate = new DateTime(2027, 6, 30);
            warranty.WarrantyMeterCycle.MeterTypeID = 1;
            warranty.WarrantyMeterCycle.ExpireReading = 50000;
            return warranty.Save();
        }

        [Fact]
        public void PartWarrantyGivesBackWhatWasPutIn()
        {
            // A random large part ID keeps the per-part warranty lookups to this test's one row.
            int partID = new Random().Next(100000, int.MaxValue);
            var saved = IssueWarranty.GetIssueWarranty(NewWarranty(partID).IssueWarrantyID);
            Assert.Equal(4m, saved.InQty);
            Assert.Equal(new DateTime(2027, 6, 30), saved.WarrantyDateCycle.ExpireDate);
            Assert.Equal(50000, saved.WarrantyMeterCycle.ExpireReading);
            // AvailableQty is InQty minus OutQty: 4 − 1 = 3.
            Assert.Equal(3m, IssueWarrantyInfo.GetInfo(saved.IssueWarrantyID).AvailableQty);
            Assert.Equal(new DateTime(2027, 6, 30), IssueWarranty.IssueWarrantyExpireDateGet(1, partID));
            Assert.Single(IssueWarrantyList.GetIssueWarrantyList(partID));
        }

        [Fact]
        public void TaskTemplateGivesBackWhatWasPutIn()
        {
            var template = TaskTemplate.Get(NewTemplate().TaskTemplateID);
            Assert.Equal("Inspection steps", template.TemplateDesc);
            // Ordering by step must give task 1 then task 2, as NewTemplate added them.
            Assert.Equal(new[] { 1, 2 }, template.TaskTemplateTaskList.OrderBy(t => t.StepNumber).Select(t => t.TaskID));
            Assert.Single(template.TaskTemplateOrganizationList);

            // Steps are changed and removed, and the template renamed, in one save.
            template.UpdateTask(2, 1, "Lights first");
            template.UpdateTask(1, 2, "Tyres after");
            template.DeleteTask(1);
            template.TemplateName = "Renamed " + Code(12);
            template.Save();

            var saved = TaskTemplate.Get(template.TaskTemplateID);
            Assert.Equal(template.TemplateName, saved.TemplateName);
            var step = Assert.Single(saved.TaskTemplateTaskList);
            Assert.Equal("Lights first", step.Instruction);
            // The renamed template appears in the full list under its new name.
            Assert.Contains(TaskTemplateInfoList.GetInfoList(), t => t.TemplateName == template.TemplateName);
        }

        [Fact]
        public void DuplicateTemplateOrStepIsRefused()
        {
            // A second template reusing an existing name is refused on save.
            var template = NewTemplate();
            var duplicate = TaskTemplate.NewTaskTemplate();
            duplicate.TemplateName = template.TemplateName;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // The same task twice in one template.
            var edit = TaskTemplate.Get(template.TaskTemplateID);
            // Task 3 appears twice, at steps 3 and 4, in one edit.
            edit.AddTask(3, 3, "First");
            edit.AddTask(3, 4, "Again");
            ex = Assert.Throws<DataPortalException>(() => edit.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            // The refused save left the original two steps in place.
            Assert.Equal(2, TaskTemplate.Get(template.TaskTemplateID).TaskTemplateTaskList.Count);
        }
    }
}
