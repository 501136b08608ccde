/*
 * Exercises vendor web-service accounts against the database. The constructor signs in as
 * administrator, and each test builds a fresh account through NewAccount with a random vendor ID
 * and user name, so tests do not see each other's rows. Dispose logs out whatever principal the
 * test left behind. Accounts, caller addresses and service transactions are saved, then read back
 * through both the editable objects and their read-only info lists. WebServiceLogin is checked for
 * accepting the right password, refusing a wrong one or an expired account, and logging that
 * refusal, and saves with a taken user name or a short password are checked to fail.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.Security;
using FASTER.Business.Services;
using FASTER.BusinessInfo.Services;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Web-service support: a vendor's web-service account with its parts settings and
    /// caller addresses, kept by an administrator, and the sign-in of a web-service caller with
    /// that account (ZENNOTIAPrincipal.WebServiceLogin), whose refusals are logged.
    /// </summary>
    [Collection("Database")]
    public class WebServiceTests : IDisposable
    {
        /// <summary>
        /// Shared by NewAccount and the sign-in assertions, so a login with this value succeeds
        /// only for accounts made here.
        /// </summary>
        private const string Password = "Vendor-Password-1";

        public WebServiceTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        public void Dispose()
        {
            ZENNOTIAPrincipal.Logout();
        }

        private static int NewVendorID()
        {
            // Seeding from a new Guid's hash gives each call its own sequence. The result lies
            // between 1000000 and int.MaxValue - 1, so the refusal log filtered by vendor ID in
            // ExpiredAccountIsRefusedAndTheRefusalLogged sees only that test's account.
            return new Random(Guid.NewGuid().GetHashCode()).Next(1000000, int.MaxValue);
        }

        private static VendorSecurity NewAccount(int vendorID, DateTime? validTill)
        {
            VendorSecurity account = VendorSecurity.NewVendorSecurity();
            account.VendorID = vendorID;
            // The user name is unique per call, "vendor-" plus the first 12 hex digits of a Guid,
            // so the name-taken check fires only where a test reuses a name on purpose.
            account.VendorUserName = "vendor-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            account.VendorPassword = Password;
            // Valid from ten days back, so an account is inside its window unless validTill lies
            // in the past.
            account.VendorValidFrom = DateTime.Now.AddDays(-10);
            account.VendorValidTill = validTill;
            account.Parts = true;
            account.PartsSettings.TruncateIfMoreFieldLength = true;
            // Save returns the stored object, whose VendorSecurityID the tests then use; the
            // unsaved instance is dropped.
            return account.Save();
        }

        [Fact]
        public void VendorAccountIsKeptAndSignsIn()
        {
            VendorSecurity account = NewAccount(NewVendorID(), DateTime.Now.AddDays(10));

            // A fresh fetch shows the values came from the database, not from the instance that
            // was saved.
            VendorSecurity saved = VendorSecurity.Get(account.VendorSecurityID);
            Assert.Equal(account.VendorUserName, saved.VendorUserName);
            Assert.True(saved.Parts);
            Assert.True(saved.PartsSettings.TruncateIfMoreFieldLength);
            // Only the truncate flag was set, so the other parts setting keeps its default of
            // false.
            Assert.False(saved.PartsSettings.DoNotImportIfMappingNotFound);
            Assert.Equal(account.VendorSecurityID, VendorSecurityInfo.GetInfo(account.VendorUserName).VendorSecurityID);

            VendorIPAddress address = VendorIPAddress.NewIPAddress();
            address.VendorSecurityID = account.VendorSecurityID;
            address.IPAddress = "127.0.0.1";
            address.Save();
            Assert.Equal("127.0.0.1", VendorIPAddressInfoList.GetInfoList(account.VendorSecurityID).Single().IPAddress);

            saved.IsObsolete = false;
            saved.IdleHoursAdd = true;
            saved.Save();
            Assert.True(VendorSecurityInfo.GetInfo(account.VendorSecurityID).IdleHoursAdd);

            // A wrong password yields false. The correct one then succeeds and makes the vendor's
            // user name the current identity, which Dispose clears.
            Assert.False(ZENNOTIAPrincipal.WebServiceLogin(account.VendorUserName, "not-the-password"));
            Assert.True(ZENNOTIAPrincipal.WebServiceLogin(account.VendorUserName, Password));
            Assert.Equal(account.VendorUserName, ApplicationContext.User.Identity.Name);
        }

        [Fact]
        public void SavedAddressIsEditedAndDeleted()
        {
            VendorSecurity account = NewAccount(NewVendorID(), null);
            VendorIPAddress address = VendorIPAddress.NewIPAddress();
            address.VendorSecurityID = account.VendorSecurityID;
            address.IPAddress = "127.0.0.1";
            // Reassigned because Save returns the stored object; the later edit and the
            // IPAddressID check work on that, not on the instance before saving.
            address = address.Save();
            Assert.Equal(VendorIPAddressInfoList.GetInfoList(account.VendorSecurityID).Single().IPAddressID, address.IPAddressID);

            address.IPAddress = "127.0.0.2";
            address = address.Save();
            Assert.Equal("127.0.0.2", VendorIPAddress.Get(address.IPAddressID).IPAddress);

            // An address edited in the account's list is saved with the list.
            VendorIPAddressList addresses = VendorIPAddressList.GetVendorIPAddressList(account.VendorSecurityID);
            addresses.Single().IPAddress = "127.0.0.3";
            addresses.Save();
            address = VendorIPAddress.Get(address.IPAddressID);
            Assert.Equal("127.0.0.3", address.IPAddress);
            // Delete only marks the object; the row goes at the following Save, leaving the
            // account's address list empty.
            address.Delete();
            address.Save();
            Assert.Empty(VendorIPAddressInfoList.GetInfoList(account.VendorSecurityID));
        }

        [Fact]
        public void TransactionIsFoundByItsGuid()
        {
            VendorSecurity account = NewAccount(NewVendorID(), null);
            ServiceTransaction transaction = ServiceTransaction.NewServiceTransaction();
            transaction.GUID = Guid.NewGuid().ToString();
            transaction.VendorSecurityID = account.VendorSecurityID;
            transaction.IPAddress = "127.0.0.1";
            transaction.Save();
            // The transaction is found by its GUID string, not by a numeric ID.
            Assert.Equal(account.VendorSecurityID, ServiceTransaction.Get(transaction.GUID).VendorSecurityID);
        }

        [Fact]
        public void ValidityDateIsKeptAsAUserInAnotherTimeZoneGaveIt()
        {
            var person = FASTER.Application.TableLookup.Person.NewPerson();
            person.FirstName = "Vendor";
            person.LastName = "Manager";
            person.EmployeeTitle = "Buyer";
            person.TimeZoneID = 2;
            person = person.Save();
            VendorSecurity account = VendorSecurity.NewVendorSecurity();
            // The account is created before signing in as a person in time zone 2 who has no
            // rights. The date set afterwards must come back exactly as given.
            TestConfiguration.SignInWithoutRights(person.PersonID);

            var validTill = new DateTime(2026, 5, 1);
            account.VendorValidTill = validTill;
            Assert.Equal(validTill, account.VendorValidTill);
        }

        [Fact]
        public void ExpiredAccountIsRefusedAndTheRefusalLogged()
        {
            int vendorID = NewVendorID();
            // Valid till yesterday, so WebServiceLogin with the right password still refuses it.
            VendorSecurity account = NewAccount(vendorID, DateTime.Now.AddDays(-1));

            Assert.False(ZENNOTIAPrincipal.WebServiceLogin(account.VendorUserName, Password));

            // The administrator sign-in is made again after the web-service login attempt, before
            // the log is read.
            TestConfiguration.SignInAsAdmin();
            VendorAuthenticationLogInfo refusal = VendorAuthenticationLogInfoList.GetInfoList(
                new VendorAuthenticationLogSearchCriteria(vendorID, true, null, null)).Single();
            Assert.Equal(account.VendorSecurityID, refusal.VendorSecurityID);
            Assert.True(refusal.IsFailed);
        }

        [Fact]
        public void TakenUserNameOrShortPasswordIsRefused()
        {
            VendorSecurity account = NewAccount(NewVendorID(), null);

            VendorSecurity sameName = VendorSecurity.NewVendorSecurity();
            sameName.VendorID = account.VendorID;
            sameName.VendorUserName = account.VendorUserName;
            sameName.VendorPassword = Password;
            // Rejected on the server: the business exception inside the DataPortalException
            // carries the name-taken message.
            var ex = Assert.Throws<DataPortalException>(() => sameName.Save());
            Assert.Equal(StringResources.WebServiceUserNameExist, ex.BusinessException.Message);

            VendorSecurity shortPassword = VendorSecurity.NewVendorSecurity();
            shortPassword.VendorID = account.VendorID;
            shortPassword.VendorUserName = account.VendorUserName + "x";
            shortPassword.VendorPassword = "short";
            // A five-character password breaks a validation rule, so Save throws
            // ValidationException on the invalid object.
            Assert.Throws<ValidationException>(() => shortPassword.Save());
        }
    }
}
