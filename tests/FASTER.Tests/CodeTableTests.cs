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
    /// Job 7, code tables: TL* editable roots and their Info/InfoList readers against the loaded
    /// database (db/start): acquire types, organizations keyed by code, maintenance shops with a
    /// time zone, technicians with their repair categories, and the in-use checks a delete runs.
    /// Each test makes its own rows under fresh codes.
    /// </summary>
    [Collection("Database")]
    public class CodeTableTests
    {
        public CodeTableTests()
        {
            // Signed in as the program signs in (job 1).
            TestConfiguration.SignInAsAdmin();
        }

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
            Assert.Equal(acquireType.AcquireTypeID, TLAcquireTypeInfo.GetInfo(acquireType.AcquireType).AcquireTypeID);
            Assert.Contains(TLAcquireTypeInfoList.GetInfoList(), a => a.AcquireType == acquireType.AcquireType);

            var organization = TLOrganization.NewTLOrganization();
            organization.Organization = Code(8);
            organization.OrganizationDesc = "Organization " + Code(8);
            organization.Save();
            Assert.Equal(organization.OrganizationDesc, TLOrganization.Get(organization.Organization).OrganizationDesc);

            var shop = NewShop(2);
            Assert.Equal("America/New_York", TLMaintShop.Get(shop.MaintShopID).KeyName);

            // A new technician is given every repair category of the cached list.
            var technician = NewTechnician(shop.MaintShopID);
            var categories = TLTechnicianRepairCategoryList.Get(technician.TechnicianID);
            Assert.Equal(IXLATORepairCategoryInfoList.GetInfoList().Select(c => c.RepairCategoryID).OrderBy(i => i),
                categories.Select(c => c.RepairCategoryID).OrderBy(i => i));
            Assert.All(categories, c => Assert.True(c.IsAssigned));
        }

        [Fact]
        public void DuplicateCodesAreRefused()
        {
            var acquireType = NewAcquireType();
            var duplicate = TLAcquireType.NewTLAcquireType();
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
        public void CodeWithoutNameIsRefused()
        {
            var acquireType = TLAcquireType.NewTLAcquireType();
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
            first.IsObsolete = true;
            first.Save();

            second.AcquireType = "Renamed " + Code(8);
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "TLAcquireType"), ex.BusinessException.Message);
            Assert.Equal(saved.AcquireType, TLAcquireTypeInfo.GetInfo(saved.AcquireTypeID).AcquireType);
        }

        [Fact]
        public void ShopInUseCannotBeDeleted()
        {
            var shop = NewShop(1);
            var technician = NewTechnician(shop.MaintShopID);
            Assert.False(TLTable.IsTLTableDeletable("TLMaintShop", shop.MaintShopID.ToString()));

            var inUse = TLMaintShop.Get(shop.MaintShopID);
            inUse.Delete();
            var ex = Assert.Throws<DataPortalException>(() => inUse.Save());
            Assert.Equal(ExceptionResources.DatabaseForeignKeyError, ex.BusinessException.Message);

            // The technician's own repair categories do not hold the technician back.
            var leaving = TLTechnician.Get(technician.TechnicianID);
            leaving.Delete();
            leaving.Save();
            Assert.True(TLTable.IsTLTableDeletable("TLMaintShop", shop.MaintShopID.ToString()));

            var unused = TLMaintShop.Get(shop.MaintShopID);
            unused.Delete();
            unused.Save();
            Assert.DoesNotContain(TLMaintShopInfoList.GetInfoList(), s => s.MaintShopID == shop.MaintShopID);
        }
    }
}
