/*
 * Runs the asset business objects against the shared database. Each test makes an asset through
 * TestData.NewAsset, then reads and edits it through the tab objects (AssetIdentification,
 * AssetReplace, AssetAcquire, AssetBill, AssetDispose) and the static Asset queries. Edits are
 * saved either through a tab's own Save or through Asset.AssetPut, which takes the identification
 * together with the acquire, dispose and bill tabs; the theory passes null for dispose and bill.
 * Refusals come back in two forms. A ValidationException is raised by the object itself before
 * saving, and a DataPortalException carries a BusinessException whose message is compared with
 * StringResources text. Being in the "Database" collection, these tests do not run in parallel
 * with the other classes of that collection.
 */
using System;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Assets: a new asset saved and edited through its identification and its
    /// acquire, bill and dispose tabs (Asset.AssetPut), the number and serial checks, against the
    /// loaded database (db/start). Assets go into organization and shop FLT with the codes seeded
    /// in db/60_asset.sql, under fresh numbers and serials.
    /// </summary>
    [Collection("Database")]
    public class AssetTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this sign-in runs again before every
        /// test.
        /// </summary>
        public AssetTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void AssetIsCreatedAndEdited()
        {
            var asset = NewAsset();
            Assert.True(asset.AssetID > 0);
            // A taken number gives back the ID of the asset that holds it within the organization.
            // A free number gives 0, as FreeNumberAndSerialAreNotFound checks.
            Assert.Equal(asset.AssetID, Asset.AssetNumberExists(asset.AssetNumber, "FLT"));
            Assert.True(Asset.AssetSerialNumberIsExists(asset.SerialNumber));

            var identification = AssetIdentification.Get(asset.AssetID);
            Assert.Equal(asset.AssetNumber, identification.AssetNumber);
            Assert.Equal("Pickup truck", identification.ClassDesc);
            Assert.Equal("Pickup [P2]", identification.VehicleEquivalencyClass);
            Assert.Equal("ROADS [Roads]", identification.DepartmentDescEx);
            Assert.Equal("Ford", identification.Make);

            // One Save carries three kinds of change: a plain field, the department code and a
            // child usage row added by its code.
            identification.AssetComment = "Edited";
            identification.AssetDepartment = "PARKS";
            identification.UsageList.AddUsageItem(asset.AssetID, "SNW");
            identification.Save();

            var edited = AssetIdentification.Get(asset.AssetID);
            Assert.Equal("Edited", edited.AssetComment);
            // The department is read through the static Asset query rather than the identification
            // object, so the check covers what was stored.
            Assert.Equal("PARKS", Asset.AssetDepartmentGet(asset.AssetID));
            Assert.Equal("Snow removal", edited.UsageList.Single().AssetUsageDesc);

            // The useful life is stored before AssetPut sets the in-service date, because the
            // expiry asserted later is derived from both.
            var replace = AssetReplace.Get(asset.AssetID);
            replace.UsefulLife = 60;
            replace.Save();

            // The acquire, bill and dispose tabs saved with the identification in one command; the
            // in-service date moves the replace tab's expiry by the useful life.
            var acquire = AssetAcquire.Get(asset.AssetID);
            acquire.AcquireCost = 25000m;
            acquire.AcquireDate = new DateTime(2020, 3, 1);
            acquire.InServiceDate = new DateTime(2020, 4, 1);
            var bill = AssetBill.Get(asset.AssetID);
            bill.BillCode = "NB";
            var dispose = AssetDispose.Get(asset.AssetID);
            dispose.SaleProceeds = 1500m;
            // The license change goes into the same AssetPut call as the three other tabs.
            edited.License = Code(8);
            Asset.AssetPut(edited, acquire, dispose, bill);

            Assert.Equal(25000m, AssetAcquire.Get(asset.AssetID).AcquireCost);
            // The expected expiry is exactly sixty months after the in-service date set above, so
            // the useful life of 60 is counted in months.
            Assert.Equal(new DateTime(2025, 4, 1), AssetReplace.Get(asset.AssetID).ExpireDate);
            // The bill code "NB" reads back with its description from the bill code table.
            Assert.Equal("Not billed", AssetBill.Get(asset.AssetID).BillCodeDesc);
            Assert.Equal(1500m, AssetDispose.Get(asset.AssetID).SaleProceeds);
            Assert.Equal(edited.License, AssetIdentification.Get(asset.AssetID).License);
        }

        [Fact]
        public void FreeNumberAndSerialAreNotFound()
        {
            // A free number gives 0 rather than an asset ID.
            Assert.Equal(0, Asset.AssetNumberExists("T" + Code(10), "FLT"));
            Assert.False(Asset.AssetSerialNumberIsExists(Code(17)));
        }

        [Fact]
        public void NumberTakenByAnotherAssetIsRefused()
        {
            var first = NewAsset();
            // The second asset is first saved under its own number, so the clash appears only when
            // its number is changed to the first asset's.
            var second = AssetIdentification.Get(NewAsset().AssetID);
            second.AssetNumber = first.AssetNumber;
            // Assert.Throws matches the exact exception type, so a subclass of DataPortalException
            // would fail this assertion.
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void AssetWithoutRequiredValuesIsRefused()
        {
            // Only the number and the organization are set, and the other required values stay
            // empty, so Save throws ValidationException itself.
            var asset = Asset.NewAsset();
            asset.AssetNumber = "T" + Code(10);
            asset.AssetOrganization = "FLT";
            var ex = Assert.Throws<ValidationException>(() => asset.Save());
            Assert.Contains("required", ex.Message);
        }

        [Fact]
        public void EditOfAStaleIdentificationIsRefused()
        {
            var asset = NewAsset();
            // Both copies are loaded before either is saved, so the first save leaves the second
            // copy's loaded state out of date.
            var first = AssetIdentification.Get(asset.AssetID);
            var second = AssetIdentification.Get(asset.AssetID);
            first.AssetComment = "First";
            first.Save();
            second.AssetComment = "Second";
            var ex = Assert.Throws<DataPortalException>(() => second.Save());
            Assert.Equal(string.Format(StringResources.ConcurrencyException, "AssetIdentification"), ex.BusinessException.Message);
        }

        [Fact]
        public void NotesAreKeptPerAsset()
        {
            var asset = NewAsset();
            // A new asset starts with no notes.
            Assert.False(FASTER.BusinessInfo.Asset.AssetNoteInfo.NoteExists(asset.AssetID));

            var note = AssetNote.NewAssetNote();
            note.AssetID = asset.AssetID;
            note.AssetNoteSubject = "Tyres";
            note.AssetNoteText = "Front tyres worn";
            // Save hands back the saved copy. Keeping it makes the next Save update that same row,
            // which the Single call below confirms by finding one note.
            note = note.Save();
            note.AssetNoteText = "Front tyres replaced";
            note.Save();

            // Saving a note clears the cached answer, so the asset now has notes.
            Assert.True(FASTER.BusinessInfo.Asset.AssetNoteInfo.NoteExists(asset.AssetID));
            var info = FASTER.BusinessInfo.Asset.AssetNoteInfoList.GetInfoList(asset.AssetID).Single();
            Assert.Equal("Front tyres replaced", info.AssetNoteText);

            var tooLong = AssetNote.NewAssetNote();
            tooLong.AssetID = asset.AssetID;
            tooLong.AssetNoteText = "Text";
            // A 61-character subject breaks the subject's length rule; text and asset are set so
            // that this is the rule that fails.
            tooLong.AssetNoteSubject = new string('x', 61);
            Assert.Throws<ValidationException>(() => tooLong.Save());
        }

        [Fact]
        public void AcquireGivenAnotherTypeIsSavedTwice()
        {
            var asset = NewAsset();
            // A freshly saved acquire type gives the acquire a type ID that no other row already
            // uses.
            var acquireType = FASTER.Application.TableLookup.TLAcquireType.NewTLAcquireType();
            acquireType.AcquireType = "Lease " + Code(8);
            acquireType = acquireType.Save();
            var acquire = AssetAcquire.Get(asset.AssetID);
            acquire.AcquireTypeID = acquireType.AcquireTypeID;
            acquire = acquire.Save();

            // Saved again from the same object, whose acquire type text the first save left as read.
            acquire.AcquireCost = 12000m;
            acquire.Save();
            Assert.Equal(12000m, AssetAcquire.Get(asset.AssetID).AcquireCost);
        }

        /// <summary>
        /// Both rows fit capitalized plus the change in cost: 12000 + (11000 - 10000) = 13000 and
        /// 10000 + (8000 - 10000) = 8000.
        /// </summary>
        [Theory]
        [InlineData(12000, 10000, 11000, 13000)]
        [InlineData(10000, 10000, 8000, 8000)]
        public void AssetPutRebasesTheCapitalizedCost(int capitalized, int oldCost, int newCost, int expected)
        {
            var asset = NewAsset();
            var stored = AssetAcquire.Get(asset.AssetID);
            stored.AcquireCost = oldCost;
            stored.AcquireCapitalizedCost = capitalized;
            stored.Save();

            var acquire = AssetAcquire.Get(asset.AssetID);
            acquire.AcquireCost = newCost;
            // The identification is freshly loaded, and the null dispose and bill tabs keep those
            // tabs out of the call.
            Asset.AssetPut(AssetIdentification.Get(asset.AssetID), acquire, null, null);
            Assert.Equal(expected, AssetAcquire.Get(asset.AssetID).AcquireCapitalizedCost);
        }
    }
}
