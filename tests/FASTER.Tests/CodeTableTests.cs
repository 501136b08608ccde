/*
 * Exercises the code tables round trip. Rows are saved through the TL* editable roots and read
 * back through Get and the Info/InfoList readers. The tests check duplicate codes, required names,
 * stale-copy saves, deletes by ID and by stored code, and the in-use checks that hold a delete
 * back. Helpers build the chains some rows need: a technician needs a saved Person and a shop, and
 * a shop takes a time zone ID. Refusals come back as a ValidationException from the object, or as
 * a DataPortalException whose BusinessException message is compared with StringResources or
 * ExceptionResources text. Tests keep the copy Save returns, so later edits and deletes act on the
 * stored row.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Code tables: TL* editable roots and their Info/InfoList readers against the loaded
    /// database (db/start): acquire types, organizations keyed by code, maintenance shops with a
    /// time zone, technicians with their repair categories, and the in-use checks a delete runs.
    /// Each test makes its own rows under fresh codes.
    /// </summary>
    [Collection("Database")]
    public class CodeTableTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this sign-in runs again before every
        /// test.
        /// </summary>
        public CodeTableTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Returns the saved copy, which holds the new ID and can be edited and saved again.
        /// </summary>
        private static TLAcquireType NewAcquireType()
        {
            var acquireType = TLAcquireType.NewTLAcquireType();
            acquireType.AcquireType = "Lease " + Code(8);
            return acquireType.Save();
        }

        private static TLMaintShop NewShop(int timeZoneID)
        {
            var shop = TLMaintShop.NewTLMaintShop();
            shop.MaintShop = Code(3);
            shop.MaintShopDesc = "Shop " + Code(12);
            shop.TimeZoneID = timeZoneID;
            return shop.Save();
        }

        /// <summary>
        /// The technician refers to the person by PersonID, so the person is saved first and its
        /// returned copy supplies that ID.
        /// </summary>
        private static TLTechnician NewTechnician(int maintShopID)
        {
            var person = Person.NewPerson();
            person.FirstName = "Tech";
            person.LastName = Code(10);
            person.EmployeeTitle = "Mechanic";
            person.TimeZoneID = 1;
            person = person.Save();

            var technician = TLTechnician.NewTLTechnician();
            technician.PersonID = person.PersonID;
            technician.MaintShopID = maintShopID;
            technician.LaborRateID = 1;
            technician.LaborShiftID = 1;
            return technician.Save();
        }

        [Fact]
        public void CodeTablesGiveBackWhatWasPutIn()
        {
            var acquireType = NewAcquireType();
            // Looking the info up by the code text finds the same row as the ID the save gave
            // back.
            Assert.Equal(acquireType.AcquireTypeID, TLAcquireTypeInfo.GetInfo(acquireType.AcquireType).AcquireTypeID);
            Assert.Contains(TLAcquireTypeInfoList.GetInfoList(), a => a.AcquireType == acquireType.AcquireType);

            var organization = TLOrganization.NewTLOrganization();
            organization.Organization = Code(8);
            organization.OrganizationDesc = "Organization " + Code(8);
            organization.Save();
            // Organizations are fetched by their code rather than by an ID.
            Assert.Equal(organization.OrganizationDesc, TLOrganization.Get(organization.Organization).OrganizationDesc);

            var shop = NewShop(2);
            // KeyName is read from the time zone the shop points to, for the ID passed to NewShop.
            Assert.Equal("America/New_York", TLMaintShop.Get(shop.MaintShopID).KeyName);

            // A new technician is given every repair category of the cached list.
            var technician = NewTechnician(shop.MaintShopID);
            var categories = TLTechnicianRepairCategoryList.Get(technician.TechnicianID);
            // The IDs are sorted on both sides so the comparison ignores list order.
            Assert.Equal(IXLATORepairCategoryInfoList.GetInfoList().Select(c => c.RepairCategoryID).OrderBy(i => i),
                categories.Select(c => c.RepairCategoryID).OrderBy(i => i));
            Assert.All(categories, c => Assert.True(c.IsAssigned));
        }

        [Fact]
        public void DuplicateCodesAreRefused()
        {
            var acquireType = NewAcquireType();
            var duplicate = TLAcquireType.NewTLAcquireType();
            // The duplicate reuses the text of an acquire type already saved.
            duplicate.AcquireType = acquireType.AcquireType;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // A shop's description must be unique as well as its code.
            var shop = NewShop(1);
            var sameDescription = TLMaintShop.NewTLMaintShop();
            sameDescription.MaintShop = Code(3);
            sameDescription.MaintShopDesc = shop.MaintShopDesc;
            sameDescription.TimeZoneID = 1;
            ex = Assert.Throws<DataPortalException>(() => sameDescription.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void BillCodeNothingRefersToIsNotInUse()
        {
            // Nothing refers to a freshly made code, so the check answers false.
            Assert.False(TLBillCode.IsBillCodeInUse(Code(3)));
        }

        [Fact]
        public void CodeWithoutNameIsRefused()
        {
            var acquireType = TLAcquireType.NewTLAcquireType();
            // An empty string, not null, is the value the required rule catches here.
            acquireType.AcquireType = string.Empty;
            var ex = Assert.Throws<ValidationException>(() => acquireType.Save());
            Assert.Contains("Acquire Type required", ex.Message);
        }

        [Fact]
        public void EditOfAStaleCodeIsRefused()
        {
            var saved = NewAcquireType();
            var first = TLAcquireType.Get(saved.AcquireTypeID);
            var second = TLAcquireType.Get(saved.AcquireTypeID);
            // The first copy changes only the obsolete flag. The second is refused because it was
            // loaded before that save, not because of what it changes.
            first.IsObsolete = true;
            first.Save();

            second.AcquireType = "Renamed " + Code(8);
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "TLAcquireType"), ex.BusinessException.Message);
            // The refused rename leaves the stored name as the first save left it.
            Assert.Equal(saved.AcquireType, TLAcquireTypeInfo.GetInfo(saved.AcquireTypeID).AcquireType);
        }

        [Fact]
        public void CodesAreSavedAgainFromTheCopyTheirSaveGaveBack()
        {
            // After an insert and after a rename, the copy a save gives back holds the stored
            // row's original codes and checksum, so saving it again is neither a duplicate of its
            // own row nor a concurrent change.
            var acquireType = NewAcquireType();
            acquireType.AcquireType = "Renamed " + Code(8);
            acquireType = acquireType.Save();
            acquireType.IsObsolete = true;
            acquireType.Save();
            Assert.True(TLAcquireType.Get(acquireType.AcquireTypeID).IsObsolete);

            // Account status, class, department, flat rate, shop and person follow the same
            // pattern: insert, edit, save again, edit, save again.
            var status = TLAccountStatus.NewTLAccountStatus();
            status.AccountStatus = Code(4);
            status.AccountStatusDesc = "Status " + Code(8);
            status = status.Save();
            status.AccountStatusDesc = "Renamed " + Code(8);
            status = status.Save();
            status.IsObsolete = true;
            status.Save();
            Assert.True(TLAccountStatus.Get(status.AccountStatusID).IsObsolete);

            var added = TLClass.NewTLClass();
            added.Class = Code(8);
            added.ClassDesc = "Class " + Code(8);
            added = added.Save();
            added.ClassDesc = "Renamed " + Code(8);
            added = added.Save();
            added.IsObsolete = true;
            added.Save();
            Assert.True(TLClass.Get(added.ClassID).IsObsolete);

            var department = TLDepartment.NewTLDepartment();
            department.Department = Code(8);
            department.DepartmentDesc = "Department " + Code(8);
            department = department.Save();
            department.DepartmentDesc = "Renamed " + Code(8);
            department = department.Save();
            department.IsObsolete = true;
            department.Save();
            Assert.True(TLDepartment.Get(department.DepartmentID).IsObsolete);

            var rate = TLLaborFlatRate.NewTLLaborFlatRate();
            rate.RepairGroupComponentActionID = 1;
            rate.LaborFlatRateTypeID = 1;
            rate.AssetNumber = Code(10);
            rate.Rate = 10m;
            rate = rate.Save();
            // The flat rate changes its asset number between saves, then its rate.
            rate.AssetNumber = Code(10);
            rate = rate.Save();
            rate.Rate = 14m;
            rate.Save();
            Assert.Equal(14m, TLLaborFlatRate.Get(rate.LaborFlatRateID).Rate);

            var shop = NewShop(1);
            // The shop's second save follows a time zone change, and its third save follows a
            // rename.
            shop.TimeZoneID = 2;
            shop = shop.Save();
            shop.MaintShopDesc = "Renamed " + Code(12);
            shop.Save();
            Assert.Equal(shop.MaintShopDesc, TLMaintShop.Get(shop.MaintShopID).MaintShopDesc);

            var person = Person.NewPerson();
            person.FirstName = "Pat";
            person.LastName = Code(10);
            person.EmployeeTitle = "Clerk";
            person.TimeZoneID = 1;
            person = person.Save();
            person.LastName = Code(10);
            person = person.Save();
            person.EmployeeTitle = "Driver";
            person.Save();
            Assert.Equal("Driver", Person.Get(person.PersonID).EmployeeTitle);
        }

        [Fact]
        public void CodeIsDeletedByItsIDAndUnderItsStoredCode()
        {
            var action = TLRepairAction.NewTLRepairAction();
            action.Action = Code(3);
            action.ActionDesc = "Action " + Code(8);
            action = action.Save();
            // The static Delete works from the ID without a fetch. The Get that follows throws
            // because the row is gone.
            TLRepairAction.Delete(action.RepairActionID);
            Assert.Throws<DataPortalException>(() => TLRepairAction.Get(action.RepairActionID));

            // A code edited and then deleted without a save goes under the code it is stored by.
            var site = TLFuelSite.NewTLFuelSite();
            site.FuelSite = Code(8);
            site.FuelSiteDesc = "Site " + Code(8);
            site = site.Save();
            // This rename is saved, so the stored code becomes this new value.
            site.FuelSite = Code(8);
            site = site.Save();
            string stored = site.FuelSite;
            // This rename is not saved. Delete followed by Save removes the row under the stored
            // code, not under this unsaved value.
            site.FuelSite = Code(8);
            site.Delete();
            site.Save();
            // Fetching by the stored code fails, which shows the delete reached the stored row.
            Assert.Throws<DataPortalException>(() => TLFuelSite.Get(stored));
        }

        [Fact]
        public void PumpEditedAndThenDeletedGoesUnderItsStoredCode()
        {
            var pump = TLPump.NewTLPump();
            pump.Pump = Code(8);
            pump.PumpDesc = "Pump " + Code(8);
            pump = pump.Save();
            var other = TLPump.NewTLPump();
            other.Pump = Code(8);
            other.PumpDesc = "Pump " + Code(8);
            other = other.Save();

            string stored = pump.Pump;
            // The pump takes the other pump's code without a save before its delete. A delete by
            // the current code would remove the other pump, which the last assertion rules out.
            pump.Pump = other.Pump;
            pump.Delete();
            pump.Save();
            Assert.Throws<DataPortalException>(() => TLPump.Get(stored));
            Assert.Equal(other.PumpDesc, TLPump.Get(other.Pump).PumpDesc);
        }

        [Fact]
        public void ShopInUseCannotBeDeleted()
        {
            var shop = NewShop(1);
            var technician = NewTechnician(shop.MaintShopID);
            // The technician's reference makes the shop not deletable; the check takes the table
            // name and the ID as a string.
            Assert.False(TLTable.IsTLTableDeletable("TLMaintShop", shop.MaintShopID.ToString()));

            var inUse = TLMaintShop.Get(shop.MaintShopID);
            inUse.Delete();
            // Deleting anyway fails at the database with the foreign-key message.
            var ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            // The technician's own repair categories do not hold the technician back.
            var leaving = TLTechnician.Get(technician.TechnicianID);
            // The technician was the only row made to refer to this shop, so removing it frees the
            // shop.
            leaving.Delete();
            leaving.Save();
            Assert.True(TLTable.IsTLTableDeletable("TLMaintShop", shop.MaintShopID.ToString()));

            // A fresh copy is fetched for the delete rather than reusing inUse, whose save failed.
            var unused = TLMaintShop.Get(shop.MaintShopID);
            unused.Delete();
            unused.Save();
            Assert.DoesNotContain(TLMaintShopInfoList.GetInfoList(), s => s.MaintShopID == shop.MaintShopID);
        }

        [Fact]
        public void ClassIsKeptByCodeAndHeldBackByItsLaborStandards()
        {
            var added = TLClass.NewTLClass();
            added.Class = Code(8);
            added.ClassDesc = "Class " + Code(8);
            added = added.Save();
            // Classes are fetched by their code as well as by ID.
            Assert.Equal(added.ClassDesc, TLClass.Get(added.Class).ClassDesc);

            var duplicate = TLClass.NewTLClass();
            duplicate.Class = added.Class;
            duplicate.ClassDesc = "Class " + Code(8);
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // An edit from a copy loaded before another edit is refused.
            var first = TLClass.Get(added.Class);
            var stale = TLClass.Get(added.Class);
            first.ClassDesc = "Renamed " + Code(8);
            first.Save();
            stale.IsObsolete = true;
            ex = Assert.Throws<DataPortalException>(() => stale.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "TLClass"), ex.BusinessException.Message);
            // The class info read by code shows the first copy's rename, untouched by the refused
            // save.
            Assert.Equal(first.ClassDesc, TLClassInfo.GetInfo(added.Class).ClassDesc);

            // A labor standard on the class holds its delete back until the standard goes.
            var standard = TLLaborStandard.NewTLLaborStandard();
            standard.ClassID = added.ClassID;
            standard.RepairGroupID = 1;
            standard.LaborStandardDesc = "Standard " + Code(8);
            standard.LaborStandardHours = 1.5m;
            standard = standard.Save();
            var inUse = TLClass.Get(added.Class);
            inUse.Delete();
            // The labor standard refers to the class, so the delete fails with the foreign-key
            // message.
            ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            // Removing the standard frees the class, and a fresh copy of the class is then
            // deleted.
            var leaving = TLLaborStandard.Get(standard.LaborStandardID);
            leaving.Delete();
            leaving.Save();
            var unused = TLClass.Get(added.Class);
            unused.Delete();
            unused.Save();
            Assert.DoesNotContain(TLClassInfoList.GetInfoList(), c => c.ClassID == added.ClassID);
        }

        [Fact]
        public void StockTypesAndAddressTypesAreKept()
        {
            // The cached stock types hold the rows Common.PartStockType numbers; only their
            // special-use fields are editable.
            var stockTypes = IXLATOPartStockTypeInfoList.GetInfoList();
            foreach (var id in new[] { PartStockType.Stock, PartStockType.NonStock, PartStockType.Outsourced })
            {
                // Each PartStockType value, cast to int, must be the ID of a row in the cached
                // list.
                Assert.Contains(stockTypes, s => s.PartStockTypeID == (int)id);
            }
            var outsourced = IXLATOPartStockType.Get((int)PartStockType.Outsourced);
            // Only SpecialUse1 is changed. A fresh value on each run means the read-back cannot
            // match an earlier run's value by chance.
            outsourced.SpecialUse1 = Code(10);
            outsourced.Save();
            Assert.Equal(outsourced.SpecialUse1, IXLATOPartStockTypeInfo.GetInfo((int)PartStockType.Outsourced).SpecialUse1);

            // An address type is added, refused a second time, renamed and deleted.
            var addressType = TLAddressType.NewTLAddressType();
            addressType.AddressType = "Depot " + Code(8);
            addressType = addressType.Save();
            var duplicate = TLAddressType.NewTLAddressType();
            duplicate.AddressType = addressType.AddressType;
            // A second address type with the same text is refused as a duplicate.
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            var renamed = TLAddressType.Get(addressType.AddressTypeID);
            renamed.AddressType = "Yard " + Code(8);
            renamed.Save();
            // The info reader looks the row up by ID and must show the new name.
            Assert.Equal(renamed.AddressType, TLAddressTypeInfo.GetInfo(addressType.AddressTypeID).AddressType);

            var gone = TLAddressType.Get(addressType.AddressTypeID);
            gone.Delete();
            gone.Save();
            Assert.DoesNotContain(TLAddressTypeInfoList.GetInfoList(), a => a.AddressTypeID == addressType.AddressTypeID);
        }

        [Fact]
        public void RepairGroupKeepsItsBillableFlag()
        {
            var group = TLRepairGroup.NewTLRepairGroup();
            group.Group = Code(3);
            group.GroupDesc = "Group " + Code(8);
            group.RepairCategoryID = 1;
            group.IsBillable = true;
            group = group.Save();
            Assert.True(TLRepairGroup.Get(group.RepairGroupID).IsBillable);

            // The copy Save returned is edited and saved again, and the flag must then read back
            // as false.
            group.IsBillable = false;
            group.Save();
            Assert.False(TLRepairGroup.Get(group.RepairGroupID).IsBillable);
        }

        [Fact]
        public void RepairGroupKeepsItsComponents()
        {
            var group = TLRepairGroup.NewTLRepairGroup();
            group.Group = Code(3);
            group.GroupDesc = "Group " + Code(8);
            group.RepairCategoryID = 1;
            group = group.Save();
            var component = TLRepairComponent.NewTLRepairComponent();
            component.Component = Code(3);
            component.ComponentDesc = "Component " + Code(8);
            component = component.Save();

            // The group's component list saves the link added to it.
            var components = TLRepairGroupComponentList.GetList(group.RepairGroupID);
            // The link is added in memory with its description carried along; it reaches the
            // database only at the list's Save.
            components.AddRepairComponent(group.RepairGroupID, component.RepairComponentID, component.ComponentDesc);
            components.Save();
            Assert.Equal(component.ComponentDesc, Assert.Single(TLRepairGroupComponentList.GetList(group.RepairGroupID)).ComponentDesc);

            // A second group with the code, and the component twice in the group, are refused.
            var duplicate = TLRepairGroup.NewTLRepairGroup();
            duplicate.Group = group.Group;
            duplicate.GroupDesc = "Other " + Code(8);
            duplicate.RepairCategoryID = 1;
            var ex = Assert.Throws<DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            components = TLRepairGroupComponentList.GetList(group.RepairGroupID);
            // The reloaded list holds the saved link, so adding the component again throws at
            // once, before any save. Assert.Throws accepts only the exact type Exception here.
            var twice = Assert.Throws<Exception>(() => components.AddRepairComponent(group.RepairGroupID, component.RepairComponentID, component.ComponentDesc));
            Assert.Equal(string.Format("{0} already associated with {1}", group.RepairGroupID, component.RepairComponentID), twice.Message);

            // Edit the group and its link.
            var edited = TLRepairGroup.Get(group.RepairGroupID);
            edited.GroupDesc = "Renamed " + Code(8);
            edited.Save();
            // The last argument marks the link obsolete, as the IsObsolete check below shows; the
            // other values passed are zero and an empty string.
            components.UpdateAssetWarrantyType(component.RepairComponentID, 0, string.Empty, true);
            components.Save();
            var link = Assert.Single(TLRepairGroupComponentList.GetList(group.RepairGroupID));
            // The link's GroupDesc follows the group's rename, so the list reads the description
            // from the group row.
            Assert.Equal(edited.GroupDesc, link.GroupDesc);
            Assert.True(link.IsObsolete);

            // Delete the link, then the group.
            components = TLRepairGroupComponentList.GetList(group.RepairGroupID);
            components.DeleteRepairComponent(component.RepairComponentID);
            components.Save();
            Assert.Empty(TLRepairGroupComponentList.GetList(group.RepairGroupID));
            // The group is deleted only after its link is gone, using a freshly fetched copy.
            var gone = TLRepairGroup.Get(group.RepairGroupID);
            gone.Delete();
            gone.Save();
            Assert.DoesNotContain(TLRepairGroupInfoList.GetInfoList(), g => g.RepairGroupID == group.RepairGroupID);
        }
    }
}
