/*
 * Works with application settings against the database, signing in as admin before each test. A
 * saved BusinessUnit value must then show up both in the single-setting info and in its domain's
 * list, and a change-log entry recording the change must save. A customer-details date and an
 * integration field mapping are changed, read back, and restored in finally. The other two tests
 * check that an over-long value fails validation on save, and that fetching an unknown customer
 * detail fails with the CreditGet message.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web.Configuration;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.Security;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Application settings through the FieldConfiguration classes against the database,
    /// signed in as the program does. Seeded settings that other paths read are put back.
    /// </summary>
    [Collection("Database")]
    public class ApplicationSettingsTests
    {
        private const string GoLiveDate = "Go Live DB Created Date";
        private const int FuelImportIntegrationID = 1;

        [Fact]
        public void SavedSettingIsReadBackThroughCacheListsAndSatellites()
        {
            TestConfiguration.SignInAsAdmin();
            ApplicationSettingsInfo before = ApplicationSettingsInfo.GetInfo(ApplicationSetting.BusinessUnit);
            // A fresh GUID-based value, so the asserts cannot pass on a value left in the database
            // by an earlier run.
            string value = "Unit-" + Guid.NewGuid().ToString("N");

            ApplicationSettings setting = ApplicationSettings.GetBySetting(ApplicationSetting.BusinessUnit);
            setting.Value = value;
            setting.Save();

            Assert.Equal(value, ApplicationSettingsInfo.GetInfo(ApplicationSetting.BusinessUnit).Value);
            Assert.Equal(value, ApplicationSettingsList.GetList(before.DomainID).Single(s => s.Setting == before.Setting).Value);

            // A positive ConfigurationChangeLogID on the returned object shows that the insert
            // produced a key.
            ConfigurationChangeLog log = ConfigurationChangeLog.NewConfigurationChangeLog();
            log.SettingName = before.Setting;
            log.SettingOriginalValue = before.Value;
            log.SettingNewValue = value;
            Assert.True(log.Save().ConfigurationChangeLogID > 0);

            CustomerDetailsSettings goLive = CustomerDetailsSettings.GetCustomerDetailsSettings(GoLiveDate);
            string goLiveValue = goLive.Value;
            ApplicationSettingsFieldMapping mapping = ApplicationSettingsFieldMapping.Get(FuelImportIntegrationID);
            // SingleOrDefault gives null when the mapping has no value row yet, and that null is
            // what the finally block writes back.
            string mappingValue = ApplicationSettingsFieldMappingValuesInfoList.GetInfoList(FuelImportIntegrationID)
                .Where(v => v.ApplicationSettingsFieldMappingID == mapping.ApplicationSettingsFieldMappingID).Select(v => v.Value).SingleOrDefault();
            try
            {
                goLive.Value = "2001-02-03";
                goLive.Save();
                // Stored as the text "2001-02-03", the setting must come back through
                // CustomerDetails as 3 February 2001, with the time part ignored.
                Assert.Equal(new DateTime(2001, 2, 3), CustomerDetails.GetBySetting(GoLiveDate).Value.Date);

                mapping.Value = value;
                mapping.Save();
                Assert.Equal(value, ApplicationSettingsFieldMappingValuesInfoList.GetInfoList(FuelImportIntegrationID)
                    .Single(v => v.ApplicationSettingsFieldMappingID == mapping.ApplicationSettingsFieldMappingID).Value);
            }
            finally
            {
                // Fetched again because the objects saved above did not keep Save's returned copy.
                goLive = CustomerDetailsSettings.GetCustomerDetailsSettings(GoLiveDate);
                goLive.Value = goLiveValue;
                goLive.Save();
                mapping = ApplicationSettingsFieldMapping.Get(FuelImportIntegrationID);
                mapping.Value = mappingValue;
                mapping.Save();
            }
        }

        [Fact]
        public void ValueLongerThanTheRuleAllowsIsRefused()
        {
            TestConfiguration.SignInAsAdmin();
            ApplicationSettings setting = ApplicationSettings.GetBySetting(ApplicationSetting.BusinessUnit);
            // The length rule refuses this value, so Csla's Save throws a ValidationException
            // before any data access, and the broken rule is recorded against Value.
            setting.Value = new string('x', 513);

            Assert.Throws<ValidationException>(() => setting.Save());
            Assert.Contains(setting.BrokenRulesCollection, r => r.Property == "Value");
        }

        [Fact]
        public void MissingCustomerDetailIsRefusedWithTheCodesMessage()
        {
            TestConfiguration.SignInAsAdmin();

            // The GUID suffix makes the key one that cannot exist, so the fetch fails inside the
            // data portal, which wraps the code's own exception as BusinessException.
            var ex = Assert.Throws<DataPortalException>(() => CustomerDetails.GetBySetting("No such setting " + Guid.NewGuid().ToString("N")));
            Assert.Equal(ExceptionResources.CreditGet, ex.BusinessException.Message);
        }
    }
}
