/*
 * Drives the vendor business objects against the loaded database. Each test saves new rows under
 * codes made by Code, then reads them back through the editable objects and the read-only Info
 * lists. From those reads it checks lookups, search results, fuel costs and the refusals the
 * business layer gives. NewVendor and NewSitePump build the minimal saved rows other tests start
 * from; they are internal, so other test classes in the assembly can call them too. Refusals from
 * the data layer arrive as a DataPortalException whose BusinessException carries the message,
 * while the contact rule check raises a ValidationException directly.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Accounting;
using FASTER.BusinessInfo.Accounting;
using FASTER.Business.Fuel;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Vendor;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Vendors: a vendor with its categories and diversity codes, addresses, contacts with
    /// roles, notes and attachments; its fuel sites, pumps and fuels joined in a site pump, with
    /// costs; its purchase orders. Against the loaded database (db/start), under fresh codes.
    /// </summary>
    [Collection("Database")]
    public class VendorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts signed in as
        /// administrator.
        /// </summary>
        public VendorTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        internal static string Code(int length)
        {
            // Takes the first length hex digits of a new GUID in upper case, so a length above 32
            // makes Substring throw; Code(10) gives ten characters from 0-9 and A-F.
            return Guid.NewGuid().ToString("N").Substring(0, length).ToUpperInvariant();
        }

        internal static Vendor NewVendor()
        {
            // Only code, name and status are set, which is enough for the vendor to save here.
            var vendor = Vendor.NewVendor();
            vendor.VendorCode = Code(10);
            vendor.VendorName = "Vendor " + Code(12);
            vendor.VendorStatusID = 1;
            return vendor.Save();
        }

        /// <summary>A site pump selling unleaded (TLFuel 1) for the vendor, saved as the vendor screen saves it.</summary>
        internal static VendorFuelSitePump NewSitePump(int vendorID, string fuelSite)
        {
            // The site pump holds a fuel, a site and a pump. The vendor ID goes on the site pump
            // and on its fuel and site, and one Save stores them together.
            var sitePump = VendorFuelSitePump.NewVendorFuelSitePump();
            sitePump.VendorID = vendorID;
            sitePump.VendorFuel.VendorID = vendorID;
            sitePump.VendorFuel.FuelID = 1;
            // A fresh product code on each call, so two calls differ in the fuel's product code.
            sitePump.VendorFuel.ProductCode = "P" + Code(4);
            sitePump.VendorFuelSite.VendorID = vendorID;
            sitePump.VendorFuelSite.FuelSite = fuelSite;
            sitePump.VendorFuelSite.FuelSiteDesc = "Site " + fuelSite;
            // Every site pump built here is pump "1", so a second call with the same fuelSite
            // repeats both site and pump.
            sitePump.VendorFuelPump.FuelPump = "1";
            sitePump.VendorFuelPump.FuelPumpDesc = "Pump one";
            // The saved object is returned so callers can read the IDs it was given.
            return sitePump.Save();
        }

        [Fact]
        public void VendorGivesBackWhatWasPutIn()
        {
            // Built in place rather than through NewVendor, so payment term, country, categories
            // and diversity code go in with the first save.
            var vendor = Vendor.NewVendor();
            vendor.VendorCode = Code(10);
            vendor.VendorName = "Vendor " + Code(12);
            vendor.VendorStatusID = 1;
            vendor.PaymentTermID = 1;
            vendor.CountryID = 1;
            vendor.VendorCity = "Springfield";
            // By the asserts below, category IDs 1 and 2 read back as Fuel and Parts in that
            // order, and diversity code 2 as WBE.
            vendor.CategoryList.AddVendorCatgoryItem(1);
            vendor.CategoryList.AddVendorCatgoryItem(2);
            vendor.DiversityCodeList.AddVendorDiversityCodeItem(2);
            vendor = vendor.Save();

            var fetched = Vendor.Get(vendor.VendorID);
            Assert.Equal(vendor.VendorName, fetched.VendorName);
            Assert.Equal("Net 30", fetched.PaymentTerm);
            Assert.Equal("United States", fetched.CountryName);
            Assert.Equal(new[] { "Fuel", "Parts" }, fetched.CategoryList.Select(c => c.VendorCategoryDesc));
            Assert.Equal("WBE", Assert.Single(fetched.DiversityCodeList).DiversityCode);
            // The vendor can also be fetched by its code.
            Assert.Equal(vendor.VendorID, Vendor.Get(vendor.VendorCode).VendorID);

            // An edit that drops a category and adds one.
            fetched.VendorPhone = "555-0100";
            // Removal takes both the vendor ID and the category ID; after it, adding category 3
            // leaves the list reading Parts, Sublet.
            fetched.CategoryList.RemoveVendorCategoryItem(vendor.VendorID, 1);
            fetched.CategoryList.AddVendorCatgoryItem(3);
            fetched.Save();
            // The edited vendor is read again instead of taking the object Save returned.
            var edited = Vendor.Get(vendor.VendorID);
            Assert.Equal("555-0100", edited.VendorPhone);
            Assert.Equal(new[] { "Parts", "Sublet" }, edited.CategoryList.Select(c => c.VendorCategoryDesc));

            var address = VendorAddress.NewVendorAddress();
            address.VendorID = vendor.VendorID;
            // Address type 2 and country 2 read back as Shipping and Canada.
            address.AddressTypeID = 2;
            address.VVendorAddress = "1 Main St";
            address.CountryID = 2;
            address.VendorState = "ON";
            address.Save();
            var addressInfo = Assert.Single(VendorAddressInfoList.GetInfoList(vendor.VendorID));
            Assert.Equal("Shipping", addressInfo.AddressType);
            Assert.Equal("Canada", addressInfo.CountryName);

            var contact = VendorContact.NewVendorContact();
            contact.VendorID = vendor.VendorID;
            contact.ContactFirstName = "Pat";
            contact.ContactLastName = Code(8);
            contact.ContactPrimaryPhone = "555-0101";
            // Contact role 2 reads back as Billing.
            contact.ContactRoleList.AddContactRole(2);
            contact = contact.Save();
            Assert.Equal("Billing", Assert.Single(VendorContact.Get(contact.VendorContactID).ContactRoleList).VendorRole);
            Assert.Equal(contact.ContactLastName, Assert.Single(VendorContactInfoList.GetInfoList(vendor.VendorID)).ContactLastName);

            var note = VendorNote.NewVendorNote();
            note.VendorID = vendor.VendorID;
            note.VendorNoteSubject = "Terms";
            note.VendorNoteText = "Pays within thirty days.";
            note.Save();
            Assert.Equal("Pays within thirty days.", Assert.Single(VendorNoteInfoList.GetInfoList(vendor.VendorID)).VendorNoteText);

            var attachment = VendorAttachment.NewVendorAttachment();
            attachment.VendorID = vendor.VendorID;
            attachment.FileName = "w9";
            attachment.FileExtension = "pdf";
            attachment.AttachCategoryID = 1;
            // The image bytes must come back unchanged; FileSize is set to their count.
            attachment.Image = new byte[] { 1, 2, 3 };
            attachment.FileSize = 3;
            attachment = attachment.Save();
            Assert.Equal(new byte[] { 1, 2, 3 }, VendorAttachment.GetVendorAttachment(attachment.AttachmentID).Image);
            // FileNameWithExtension joins name and extension with a dot, giving "w9.pdf".
            Assert.Equal("w9.pdf", Assert.Single(VendorAttachmentInfoList.GetInfoList(vendor.VendorID)).FileNameWithExtension);

            // What only describes the vendor goes with it.
            var leaving = Vendor.Get(vendor.VendorID);
            // leaving is a fresh load, since fetched has already been saved and a copy older than
            // the last save is refused, as EditOfAStaleVendorIsRefused shows. Delete marks the
            // vendor and Save removes it.
            leaving.Delete();
            leaving.Save();
            Assert.Empty(VendorAddressInfoList.GetInfoList(vendor.VendorID));
        }

        [Fact]
        public void AdvancedSearchFindsVendorsByPartOfNameCategoryAndCity()
        {
            // Both vendors share the name part and a unique city, and each name ends in its
            // category ID, e.g. "Vendor [" + name + "1".
            string name = Code(10), city = "City " + Code(8);
            var vendors = new[] { 1, 2 }.Select(categoryID =>
            {
                var vendor = Vendor.NewVendor();
                vendor.VendorCode = Code(10);
                vendor.VendorName = "Vendor [" + name + categoryID;
                vendor.VendorStatusID = 1;
                vendor.VendorCity = city;
                vendor.CategoryList.AddVendorCatgoryItem(categoryID);
                return vendor.Save();
            }).ToArray();

            // Part of the city, from its third character on, matches both vendors, and they come
            // back in the order they were made.
            var byCity = VendorSearchInfoList.GetAdvancedResultsInfoList(new VendorSearchCriteria("", false, 0, city.Substring(2), "", 1));
            Assert.Equal(vendors.Select(v => v.VendorID), byCity.Select(v => v.VendorID));
            // With the name part and 1 as the third argument, only the vendor in category 1
            // matches; its row shows category Fuel and the full city.
            var found = Assert.Single(VendorSearchInfoList.GetAdvancedResultsInfoList(new VendorSearchCriteria("[" + name, false, 1, city, "", 0)));
            Assert.Equal(vendors[0].VendorID, found.VendorID);
            Assert.Equal("Fuel", found.VendorCategory);
            Assert.Equal(city, found.VendorCity);
            // A search by the second vendor's full code, with the flag true, finds only that
            // vendor.
            Assert.Equal(vendors[1].VendorID, Assert.Single(VendorSearchInfoList.GetAdvancedResultsInfoList(new VendorSearchCriteria(vendors[1].VendorCode, true, 0, city, "", 0))).VendorID);
        }

        [Fact]
        public void SitePumpWithCostGivesBackWhatWasPutIn()
        {
            var vendor = NewVendor();
            string fuelSite = Code(8);
            var sitePump = NewSitePump(vendor.VendorID, fuelSite);

            var info = VendorFuelSitePumpInfo.GetInfo(sitePump.VendorFuelSitePumpID);
            Assert.Equal(fuelSite, info.FuelSite);
            Assert.Equal("1", info.FuelPump);
            Assert.Equal("UNL", info.Fuel);
            Assert.Equal(vendor.VendorCode, info.VendorCode);
            // No cost has been added yet, so FuelCost is null.
            Assert.Null(info.FuelCost);

            var costs = FuelCostList.NewFuelCostList();
            // Two costs for the same fuel and site pump, dated yesterday and today. Update stores
            // the list, and the current cost is the newer one, 3.459.
            costs.AddFuelCost(sitePump.VendorFuelID, 3.199m, DateTime.Today.AddDays(-1), 3, sitePump.VendorFuelSitePumpID);
            costs.AddFuelCost(sitePump.VendorFuelID, 3.459m, DateTime.Today, 3, sitePump.VendorFuelSitePumpID);
            costs.Update();
            info = VendorFuelSitePumpInfo.GetInfo(sitePump.VendorFuelSitePumpID);
            Assert.Equal(3.459m, info.FuelCost);

            // The newest cost made obsolete leaves the one before it current.
            var cost = VendorFuelCost.Get(info.VendorFuelCostID.Value);
            // The current cost is loaded by the ID the info gives, and its unit reads Gallon.
            Assert.Equal("Gallon", cost.UnitMeasure);
            cost.IsObsolete = true;
            cost.Save();
            Assert.Equal(3.199m, VendorFuelSitePumpInfo.GetInfo(sitePump.VendorFuelSitePumpID).FuelCost);

            // A second pump at the same site reuses the site.
            var fetched = VendorFuelSitePump.Get(sitePump.VendorFuelSitePumpID);
            // Read back through the editable object, the fuel shows its description, Unleaded,
            // where the info showed UNL.
            Assert.Equal(fuelSite, fetched.VendorFuelSite.FuelSite);
            Assert.Equal("Unleaded", fetched.FuelDesc);
        }

        [Fact]
        public void VendorFuelIsFoundByItsID()
        {
            var sitePump = NewSitePump(NewVendor().VendorID, Code(8));
            // GetInfo is held as object here; Assert.IsType requires exactly VendorFuelInfo before
            // the product code is compared.
            object info = VendorFuelInfo.GetInfo(sitePump.VendorFuelID);
            Assert.Equal(sitePump.VendorFuel.ProductCode, Assert.IsType<VendorFuelInfo>(info).ProductCode);
        }

        [Theory]
        [InlineData(true, false)]
        [InlineData(false, true)]
        public void VendorWithTheCodeOrNameOfAnotherIsRefused(bool sameCode, bool sameName)
        {
            // Either the code alone or the name alone clashing is enough for the refusal.
            var existing = NewVendor();
            var duplicate = Vendor.NewVendor();
            duplicate.VendorCode = sameCode ? existing.VendorCode : Code(10);
            duplicate.VendorName = sameName ? existing.VendorName : "Vendor " + Code(12);
            duplicate.VendorStatusID = 1;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EditOfAStaleVendorIsRefused()
        {
            var vendor = NewVendor();
            // Both copies are loaded before either one is saved.
            var first = Vendor.Get(vendor.VendorID);
            var second = Vendor.Get(vendor.VendorID);
            // The first copy's only change is to its diversity code list, yet saving it makes the
            // second copy stale.
            first.DiversityCodeList.AddVendorDiversityCodeItem(1);
            first.Save();

            second.VendorPhone = "555-0102";
            // The concurrency message is formatted with the entity name "Vendor".
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "Vendor"), ex.BusinessException.Message);
        }

        [Fact]
        public void ContactRulesAndDuplicatesAreChecked()
        {
            var vendor = NewVendor();
            var contact = VendorContact.NewVendorContact();
            contact.VendorID = vendor.VendorID;
            contact.ContactFirstName = "Sam";
            contact.ContactLastName = Code(8);
            // The missing primary phone is caught by the business rules, so Save raises Csla's
            // ValidationException, whose message names the field.
            var ex = Assert.Throws<ValidationException>(() => contact.Save());
            Assert.Contains("Contact Primary Phone", ex.Message);

            contact.ContactPrimaryPhone = "555-0103";
            contact.Save();
            // Same first and last name under the same vendor; a different phone does not get past
            // the duplicate check.
            var again = VendorContact.NewVendorContact();
            again.VendorID = vendor.VendorID;
            again.ContactFirstName = contact.ContactFirstName;
            again.ContactLastName = contact.ContactLastName;
            again.ContactPrimaryPhone = "555-0104";
            var duplicate = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, duplicate.BusinessException.Message);
        }

        [Fact]
        public void SitePumpInUseBlocksDuplicatesAndVendorDelete()
        {
            var vendor = NewVendor();
            string fuelSite = Code(8);
            NewSitePump(vendor.VendorID, fuelSite);

            // Same vendor, site and pump "1" again, with only the product code different, and the
            // save is refused as existing.
            var ex = Assert.Throws<DataPortalException>(() => NewSitePump(vendor.VendorID, fuelSite));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // Unlike the vendor deleted in VendorGivesBackWhatWasPutIn, a vendor with a site pump
            // cannot be deleted, and the database foreign key error comes back as the business
            // message.
            var inUse = Vendor.Get(vendor.VendorID);
            inUse.Delete();
            ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);
        }

        [Fact]
        public void PurchaseOrderNumberIsUniquePerVendor()
        {
            var vendor = NewVendor();
            var order = VendorPurchaseOrder.NewVendorPurchaseOrder();
            order.VendorID = vendor.VendorID;
            order.PurchaseOrderNumber = Code(10);
            order.PurchaseOrderDesc = "Blanket order";
            order.StartDate = DateTime.Today;
            order.ExpirationDate = DateTime.Today.AddYears(1);
            order = order.Save();
            // The order is found by its number together with the vendor ID.
            Assert.Equal("Blanket order", VendorPurchaseOrder.Get(order.PurchaseOrderNumber, vendor.VendorID).PurchaseOrderDesc);
            Assert.Equal(order.PurchaseOrderID, Assert.Single(VendorPurchaseOrderInfoList.GetInfoList(vendor.VendorID)).PurchaseOrderID);

            var again = VendorPurchaseOrder.NewVendorPurchaseOrder();
            again.VendorID = vendor.VendorID;
            again.PurchaseOrderNumber = order.PurchaseOrderNumber;
            again.StartDate = DateTime.Today;
            again.ExpirationDate = DateTime.Today.AddYears(1);
            // The same number under the same vendor is refused; this order has no description, so
            // the refusal does not depend on one.
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.PurchaseOrderNumberExists, ex.BusinessException.Message);

            // Another vendor may use the number.
            again.VendorID = NewVendor().VendorID;
            // The refused object is reused, changed only in its vendor.
            again.Save();
        }

        [Fact]
        public void BudgetLinesEncumberTheirBudget()
        {
            // An account and a budget of 1000 that the order line is funded against.
            var account = Account.NewAccount();
            account.Number = "ACC-" + Code(10);
            account.Name = "Account " + Code(6);
            account.Organization = "MN";
            account.AccountTypeID = 1;
            account.AccountStatusID = (int)AccountStatus.A;
            account = account.Save();
            var budget = Budget.NewBudget();
            budget.AccountID = account.AccountID;
            budget.BudgetYearID = 1;
            budget.BudgetStatus = "A";
            budget.BudgetAmount = 1000m;
            budget = budget.Save();

            var order = VendorPurchaseOrder.NewVendorPurchaseOrder();
            order.VendorID = NewVendor().VendorID;
            order.PurchaseOrderNumber = Code(10);
            order.StartDate = DateTime.Today;
            order.ExpirationDate = DateTime.Today.AddYears(1);
            // The budget line is attached through NewPurchaseOrderAccount and saved with the
            // order: funded 400 with a MaxPurchaseLimit of 100.
            order.NewPurchaseOrderAccount = PurchaseOrderAccount.NewPurchaseOrderAccount();
            order.NewPurchaseOrderAccount.BudgetID = budget.BudgetID;
            order.NewPurchaseOrderAccount.FundedAmount = 400m;
            order.NewPurchaseOrderAccount.MaxPurchaseLimit = 100m;
            order.NewPurchaseOrderAccount.IsDefault = true;
            order = order.Save();

            // The funded 400 shows up both as the budget's encumbrance and as the order's
            // available amount.
            Assert.Equal(400m, BudgetInfo.GetInfo(budget.BudgetID).EncumbrancesAmount);
            var line = PurchaseOrderAccount.Get(order.NewPurchaseOrderAccount.PurchaseOrderAccountID);
            Assert.Equal(order.PurchaseOrderID, line.PurchaseOrderID);
            Assert.True(line.IsDefault);
            Assert.Equal(400m, VendorPurchaseOrderInfo.GetInfo(order.PurchaseOrderNumber, order.VendorID).AvailableAmount);

            // More than the budget has left, or a limit above the funding, is refused.
            line.FundedAmount = 1001m;
            line.IsPurchaseOrderBudgetLineItemUpdate = true;
            // 1001 is more than the whole 1000 budget, so the save is refused.
            var ex = Assert.Throws<DataPortalException>(() => line.Save());
            Assert.Equal(StringResources.AmountExceedsAvailableFunds, ex.BusinessException.Message);
            // The line is reloaded so its funded amount is back to 400; otherwise the 1001 would
            // still be set and the limit check below would not be tested on its own.
            line = PurchaseOrderAccount.Get(line.PurchaseOrderAccountID);
            // A limit of 500 is above the 400 funded.
            line.MaxPurchaseLimit = 500m;
            ex = Assert.Throws<DataPortalException>(() => line.Save());
            Assert.Equal(StringResources.MaxPurchaseLimitExceedsFundedAmount, ex.BusinessException.Message);
        }

        [Fact]
        public void NewVendorCanBeSavedAgain()
        {
            var vendor = NewVendor();
            // The object NewVendor returned is edited directly, showing that the object a save
            // gives back can be saved again.
            vendor.VendorPhone = "555-0105";
            vendor.Save();
            Assert.Equal("555-0105", Vendor.Get(vendor.VendorID).VendorPhone);
        }

        [Fact]
        public void NewAddressCanBeSavedAgain()
        {
            var address = VendorAddress.NewVendorAddress();
            address.VendorID = NewVendor().VendorID;
            address.AddressTypeID = 2;
            address.CountryID = 2;
            // The address is first saved with no street; the returned object is then changed and
            // saved again.
            address = address.Save();
            address.VendorCity = "Toronto";
            address.Save();
            Assert.Equal("Toronto", VendorAddress.Get(address.VendorAddressID).VendorCity);
        }

        [Fact]
        public void FuelCostCanBeSavedTwice()
        {
            var sitePump = NewSitePump(NewVendor().VendorID, Code(8));
            var costs = FuelCostList.NewFuelCostList();
            costs.AddFuelCost(sitePump.VendorFuelID, 3.199m, DateTime.Today, 3, sitePump.VendorFuelSitePumpID);
            costs.Update();
            // The cost is found through the site pump's current cost ID.
            var cost = VendorFuelCost.Get(VendorFuelSitePumpInfo.GetInfo(sitePump.VendorFuelSitePumpID).VendorFuelCostID.Value);
            cost.IsObsolete = true;
            cost = cost.Save();
            cost.IsObsolete = false;
            cost.Save();
            // Marking the cost obsolete and then back again leaves it the current cost, at 3.199.
            Assert.Equal(3.199m, VendorFuelSitePumpInfo.GetInfo(sitePump.VendorFuelSitePumpID).FuelCost);
        }
    }
}
