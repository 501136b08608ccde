using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using FASTER.BusinessInfo.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Search and mass update: the quick asset search (exact and contains), the advanced
    /// search with an "other" filter, the part-list asset search, the asset look-ups, the mass update
    /// list by asset IDs and by search, the mass update itself and the mass contact search, against
    /// the loaded database (db/start). The advanced, mass update and mass contact searches are
    /// inline T-SQL, which the provider (stubs/MariaDbBridge) writes in MariaDB's forms.
    /// </summary>
    [Collection("Database")]
    public class AssetSearchTests
    {
        public AssetSearchTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void SearchFindsFreshAssetByNumber()
        {
            var asset = NewAsset();

            var exact = AssetSearchInfoList.GetInfoList(asset.AssetNumber, true);
            Assert.False(exact.ExceedsMaxRecords);
            var found = Assert.Single(exact);
            Assert.Equal(asset.AssetID, found.AssetID);
            Assert.Equal("Fleet [FLT]", found.AssetOrganizationEx);
            Assert.Equal("2020 Ford " + found.Model, found.YearMakeModel);

            // A part of the number is found only by the contains search.
            string part = asset.AssetNumber.Substring(2, 7);
            Assert.Contains(AssetSearchInfoList.GetInfoList(part, false), a => a.AssetID == asset.AssetID);
            Assert.Empty(AssetSearchInfoList.GetInfoList(part, true));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void IncomingAssetsAndTemplatesAreNotFound(bool isIncomingAsset)
        {
            var incoming = AssetTemplateTests.NewIncoming(isIncomingAsset);
            incoming.AssetIdentification.TemplateName = isIncomingAsset ? null : "Tpl " + Code(8);
            incoming = incoming.Save();

            Assert.Empty(AssetSearchInfoList.GetInfoList(incoming.AssetIdentification.AssetNumber, true));
        }

        /// <summary>
        /// The advanced search by a current contact's name finds the asset the person is a contact
        /// of, and not the asset whose contact with the person has ended.
        /// </summary>
        [Fact]
        public void AdvancedSearchFindsTheAssetOfACurrentContact()
        {
            var person = AssetRecordTests.NewPerson();
            int current = NewAsset().AssetID, past = NewAsset().AssetID;
            AssetRecordTests.NewContact(current, person.PersonID);
            var ended = AssetContact.Get(AssetRecordTests.NewContact(past, person.PersonID).ContactID);
            ended.ContactEndDate = new DateTime(2024, 1, 31);
            ended.Save();

            var found = AssetSearchInfoList.GetInfoList(new AssetSearchCriteria("", false, false, "", 0, 0, 0, "", "", "", "Contact Name Current", person.LastName, 0, false, ""));
            Assert.False(found.ExceedsMaxRecords);
            Assert.Equal(current, Assert.Single(found).AssetID);
        }

        /// <summary>
        /// The advanced search whose "other" picker still shows its prompt searches without that
        /// filter.
        /// </summary>
        [Fact]
        public void AdvancedSearchWithThePickerPromptIgnoresTheOtherFilter()
        {
            var asset = NewAsset();

            var found = AssetSearchInfoList.GetInfoList(new AssetSearchCriteria(asset.AssetNumber, true, false, "", 0, 0, 0, "", "", "", "Color", "Select Color", 0, false, ""));
            Assert.Equal(asset.AssetID, Assert.Single(found).AssetID);
        }

        [Fact]
        public void PartListSearchKeepsToItsOrganizations()
        {
            var asset = NewAsset();
            string part = asset.AssetNumber.Substring(1, 8);

            var found = AssetSearchInfoList.GetInfoList(new PartListAssetSearchCriteria(part, false, new StringBuilder("MN,FLT"), 2020, 1, 0, "PICKUP", 0, false));
            Assert.Equal("Pickup truck [PICKUP]", found.Single(a => a.AssetID == asset.AssetID).ClassDescEx);
            Assert.Empty(AssetSearchInfoList.GetInfoList(new PartListAssetSearchCriteria(part, false, new StringBuilder("MN"), 0, 0, 0, "", 0, false)));
        }

        [Fact]
        public void AssetsAreLookedUpAndListedForMassUpdate()
        {
            var first = NewAsset();
            var second = NewAsset();

            Assert.Equal(first.AssetID, AssetInfo.Get(first.AssetNumber, "FLT").AssetID);
            Assert.Equal(second.AssetID, AssetInfoList.GetInfoListBySerialNumber(second.SerialNumber).Single().AssetID);

            var list = AssetMassUpdateInfoList.GetInfoList(first.AssetID + "," + second.AssetID);
            Assert.Equal(new[] { first.AssetID, second.AssetID }.OrderBy(id => id), list.Select(a => a.AssetID).OrderBy(id => id));
            Assert.All(list, a => Assert.Equal("Fleet [FLT]", a.AssetOrganizationDescEx));
        }

        /// <summary>
        /// The mass update search by asset number lists the chosen assets; the mass update of the
        /// comments writes those listed whose comment is still empty (the current value given), not
        /// one listed with a comment of its own nor one not listed, and says which it updated.
        /// </summary>
        [Fact]
        public void MassUpdateWritesTheListedAssetsOnly()
        {
            var first = NewAsset();
            var second = NewAsset();
            int unlisted = NewAsset().AssetID;
            Scalar("UPDATE asset.Asset SET AssetComment = 'Kept' WHERE AssetID = @p_0", second.AssetID);

            var found = AssetMassUpdateInfoList.GetInfoList(new List<int> { (int)Fields.AssetNumber, (int)Fields.AssetNumber }, new List<string> { first.AssetNumber, second.AssetNumber },
                new List<string> { "=", "=" }, new List<string> { "OR", "" }, new List<string> { "", "" }, new List<string> { "", "" }, new List<string>(), new List<string>(), new List<int> { 0, 0 });
            Assert.Equal(new[] { first.AssetID, second.AssetID }.OrderBy(id => id), found.Select(a => a.AssetID).OrderBy(id => id));

            // The filter the update takes after its own WHERE: here the search's test of the asset itself.
            string comment = "Mass " + Code(8);
            var updated = AssetMassUpdateList.UpdateAssets(string.Join(",", found.Select(a => a.AssetID)), ((int)Fields.Comments).ToString(), comment, "", null, null, null, null,
                false, " WHERE ([IsTemplate] != 1) AND ([IsIncomingAsset] != 1) ", null, false);
            Assert.True(updated.Single(a => a.AssetID == first.AssetID).IsUpdatedAsset);
            Assert.False(updated.Single(a => a.AssetID == second.AssetID).IsUpdatedAsset);
            Assert.Equal(comment, AssetInfo.Get(first.AssetID).AssetComment);
            Assert.Equal("Kept", AssetInfo.Get(second.AssetID).AssetComment);
            Assert.Equal(string.Empty, AssetInfo.Get(unlisted).AssetComment);
        }

        /// <summary>
        /// A mass update given no advance filter writes the listed assets whose comment is still
        /// empty, as it does with one.
        /// </summary>
        [Fact]
        public void MassUpdateWithoutAFilterWritesTheListedAssets()
        {
            var first = NewAsset();
            var second = NewAsset();
            Scalar("UPDATE asset.Asset SET AssetComment = 'Kept' WHERE AssetID = @p_0", second.AssetID);

            string comment = "Mass " + Code(8);
            var updated = AssetMassUpdateList.UpdateAssets(first.AssetID + "," + second.AssetID, ((int)Fields.Comments).ToString(), comment, "", null, null, null, null,
                false, "", null, false);
            Assert.True(updated.Single(a => a.AssetID == first.AssetID).IsUpdatedAsset);
            Assert.False(updated.Single(a => a.AssetID == second.AssetID).IsUpdatedAsset);
            Assert.Equal(comment, AssetInfo.Get(first.AssetID).AssetComment);
            Assert.Equal("Kept", AssetInfo.Get(second.AssetID).AssetComment);
        }

        /// <summary>
        /// The mass contact search of an asset by contact status and e-mail choice finds its current
        /// contact, with its roles in one text, and not the contact that has ended.
        /// </summary>
        [Fact]
        public void MassContactSearchFindsTheCurrentContact()
        {
            int assetID = NewAsset().AssetID;
            int current = AssetRecordTests.NewContact(assetID, AssetRecordTests.NewPerson().PersonID, AssetRecordTests.DriverRoleID, AssetRecordTests.SupervisorRoleID).ContactID;
            var ended = AssetContact.Get(AssetRecordTests.NewContact(assetID, AssetRecordTests.NewPerson().PersonID, AssetRecordTests.DriverRoleID).ContactID);
            ended.ContactEndDate = new DateTime(2024, 1, 31);
            ended.Save();

            var found = AssetContactInfoList.GetAssetContactDetailInfoList(assetID, new List<string> { "AND" }, new List<int> { (int)Fields.ContactStatus, (int)Fields.CanEmailPM },
                new List<string> { "=", "=" }, new List<string> { "Current", "True" });
            var contact = Assert.Single(found);
            Assert.Equal(current, contact.ContactID);
            // STUFF(.., 1, 1, '') takes the first character off ", Driver, Supervisor".
            Assert.Equal(" Driver, Supervisor", contact.AssetRoleDesc);
        }

        /// <summary>
        /// The mass contact search with a blank e-mail choice and "<>" finds the asset's contact.
        /// </summary>
        [Fact]
        public void MassContactSearchWithABlankChoiceFindsTheContact()
        {
            int assetID = NewAsset().AssetID;
            int contactID = AssetRecordTests.NewContact(assetID, AssetRecordTests.NewPerson().PersonID, AssetRecordTests.DriverRoleID).ContactID;

            var found = AssetContactInfoList.GetAssetContactDetailInfoList(assetID, new List<string>(), new List<int> { (int)Fields.CanEmailPM },
                new List<string> { "<>" }, new List<string> { "" });
            Assert.Equal(contactID, Assert.Single(found).ContactID);
        }

        /// <summary>
        /// Each asset look-up finds an active asset of department ROADS and organization FLT, and
        /// not one that is closed, of department PARKS, of year 1901 and of an organization the
        /// signed-in user does not hold.
        /// </summary>
        [Theory]
        [InlineData("Department")]
        [InlineData("ActiveAssets")]
        [InlineData("NonClosed")]
        [InlineData("NonTemplateNonClosedOfDepartment")]
        [InlineData("OrganizationList")]
        [InlineData("YearMakeModelOfOrganizations")]
        [InlineData("OfUser")]
        public void LookupsKeepToTheirFilters(string lookup)
        {
            int keptID = NewAsset().AssetID, otherID = NewAsset().AssetID;
            Scalar("UPDATE asset.Asset SET AssetStatus = 'A' WHERE AssetID = @p_0", keptID);
            Scalar("UPDATE asset.Asset SET AssetStatus = 'C', AssetDepartment = 'PARKS', AssetOrganization = 'ZZ9', Year = 1901 WHERE AssetID = @p_0", otherID);
            var kept = AssetInfo.Get(keptID);
            var other = AssetInfo.Get(otherID);

            Func<AssetInfo, bool> found = asset => Lookup(lookup, asset).Any(a => lookup.StartsWith("YearMakeModel")
                ? a.Year == asset.Year && a.MakeID == asset.MakeID && a.ModelID == asset.ModelID : a.AssetID == asset.AssetID);
            Assert.True(found(kept));
            Assert.False(found(other));
        }

        private static AssetInfoList Lookup(string lookup, AssetInfo asset)
        {
            switch (lookup)
            {
                case "Department": return AssetInfoList.GetInfoList(null, "ROADS");
                case "ActiveAssets": return AssetInfoList.GetInfoListByActiveAssets(null, "A", false);
                case "NonClosed": return AssetInfoList.GetInfoListForNonCloseAsset(null, false);
                case "NonTemplateNonClosedOfDepartment": return AssetInfoList.GetInfoListForNonTemplateAndNonClosedAssets(null, "ROADS", false);
                case "OrganizationList": return AssetInfoList.GetInfoListByOrganizationList("MN,FLT", null, false, false);
                case "YearMakeModelOfOrganizations": return AssetInfoList.GetInfoListByOrganizationList("MN,FLT", "A", true, false);
                default: return AssetInfoList.GetInfoListByOrganizationAndLicense(null, asset.License, Function.GetCurrentUserID());
            }
        }
    }
}
