/*
 * Saves templates and incoming assets through the IncomingAsset object built by NewIncoming, reads
 * templates back through AssetTemplateInfo and AssetTemplateCompleteInfo, and exercises the
 * template child objects (fuel, meter, PM fuel cycle, replacement, warranty, custom spec) by
 * saving them, then updating or re-keying them and saving again. Rule checks are made on unsaved
 * objects through IsValid and BrokenRulesCollection. Every test gets a fresh asset or incoming
 * row, so tests do not depend on one another's data; the shared "Database" collection keeps xUnit
 * from running them in parallel with other classes of that collection.
 */
using System;
using Csla;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using FASTER.BusinessInfo.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Templates and incoming assets: both saved through IncomingAsset (a named row that is
    /// not incoming is a template, read back with AssetTemplateInfo); an incoming asset is put into
    /// service with IncomingAsset.IncomingAssetGoLive; against the loaded database (db/start).
    /// </summary>
    [Collection("Database")]
    public class AssetTemplateTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this sign-in runs before every test; a
        /// test that needs another user signs in again in its own body.
        /// </summary>
        public AssetTemplateTests()
        {
            // Signed in as the program signs in.
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void TemplateIsSavedAndReadBack()
        {
            var template = NewIncoming(false);
            template.AssetIdentification.TemplateName = "Tpl " + Code(8);
            // Save's result is assigned back because the saved object is the one that carries the
            // inserted AssetID used below.
            template = template.Save();
            Assert.True(template.AssetIdentification.IsTemplate);

            var info = AssetTemplateInfo.GetInfo(template.AssetIdentification.AssetID);
            Assert.Equal(template.AssetIdentification.TemplateName, info.TemplateName);
            // The class description is shown as "Description [CODE]", here for the PICKUP class
            // that NewIncoming sets; Make comes from MakeID 1 in the loaded data.
            Assert.Equal("Pickup truck [PICKUP]", info.ClassDescEx);
            Assert.Equal("Ford", info.Make);
        }

        [Fact]
        public void TemplateIsSavedAgainAfterItsInsert()
        {
            var template = NewIncoming(false);
            template.AssetIdentification.TemplateName = "Tpl " + Code(8);
            template = template.Save();

            // The same object edited and saved again updates the row it inserted.
            template.AssetIdentification.Year = 2021;
            // Without the first Save's result this second Save would not know the inserted key;
            // the Year read back as 2021 shows it updated that row and did not add one.
            template = template.Save();

            Assert.Equal(2021, AssetTemplateInfo.GetInfo(template.AssetIdentification.AssetID).Year);
        }

        [Fact]
        public void TemplateFuelIsMovedToAnotherAsset()
        {
            var fuel = AssetTemplateFuel.NewAssetFuel();
            fuel.AssetID = NewAsset().AssetID;
            fuel.FuelID = 1;
            fuel.FuelCapacity = 20m;
            fuel.Save();

            // The fuel is fetched again by asset and fuel ID so that it holds its stored key;
            // changing AssetID and saving then moves that row, and the read at the end finds
            // capacity 20 under the other asset.
            fuel = AssetTemplateFuel.Get(fuel.AssetID, 1);
            int otherAssetID = NewAsset().AssetID;
            fuel.AssetID = otherAssetID;
            fuel.Save();

            Assert.Equal(20m, AssetTemplateFuel.Get(otherAssetID, 1).FuelCapacity);
        }

        [Fact]
        public void TemplateMeterIsSavedTwiceAfterItsFetch()
        {
            var meter = AssetTemplateMeter.NewAssetMeter();
            meter.AssetID = NewAsset().AssetID;
            meter.MeterTypeID = 2;
            meter.Digit = 6;
            // The AssetMeterID returned by the first Save is used to fetch the meter as a stored
            // object before the two updates.
            meter = AssetTemplateMeter.Get(meter.Save().AssetMeterID);

            meter.Digit = 7;
            meter = meter.Save();
            meter.Digit = 8;
            // Two saves in a row after the fetch, each result reassigned; reading 8 afterwards
            // shows the second update reached the row and not only the first.
            meter = meter.Save();

            Assert.Equal(8, AssetTemplateMeter.Get(meter.AssetMeterID).Digit);
        }

        [Fact]
        public void TemplatePmFuelCycleIsMovedToAnotherFuel()
        {
            var pm = AssetPm.NewAssetPm();
            pm.AssetID = NewAsset().AssetID;
            pm.Pm = "A";
            pm.FuelID = 1;
            pm.PmPrevious = 0;
            pm.PmLength = 20;
            pm = pm.Save();

            // The cycle is keyed by PM, asset and fuel; after moving it from fuel 1 to fuel 2 it
            // is found under fuel 2 with the PM's length of 20.
            var cycle = AssetTemplatePmFuelCycle.GetFuelCycle(pm.AssetPmID, pm.AssetID, 1);
            cycle.FuelID = 2;
            cycle.Save();

            Assert.Equal(20, AssetTemplatePmFuelCycle.GetFuelCycle(pm.AssetPmID, pm.AssetID, 2).PmLength);
        }

        [Fact]
        public void TemplateReplaceIsMovedToAnotherAsset()
        {
            // Each new asset has its replacement row; the other asset's is taken off first.
            int assetID = NewAsset().AssetID;
            int otherAssetID = NewAsset().AssetID;
            var other = AssetTemplateReplace.Get(otherAssetID);
            other.Delete();
            // Delete only marks the row; Save removes it, so the final Get of the other asset
            // reads the moved row with UsefulLife 60 and no older one.
            other.Save();

            var replace = AssetTemplateReplace.Get(assetID);
            replace.AssetID = otherAssetID;
            replace.UsefulLife = 60;
            replace.Save();

            Assert.Equal(60, AssetTemplateReplace.Get(otherAssetID).UsefulLife);
        }

        [Fact]
        public void TemplateCyclesAreReadPerSaAndUpToTheHierarchysHighestPm()
        {
            int assetID = NewAsset().AssetID;
            var meter = AssetMeter.NewAssetMeter();
            meter.AssetID = assetID;
            meter.MeterTypeID = 1;
            meter.Digit = 6;
            meter.ActualReading = 1000;
            meter.AcquireReading = 1000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = new DateTime(2023, 1, 10);
            // The saved meter's MeterID is what each SA row below points to.
            meter = meter.Save();
            foreach (int saID in new[] { 1, 2 })
            {
                var sa = AssetSa.NewAssetSa();
                sa.AssetID = assetID;
                sa.SaID = saID;
                sa.AssetMeterID = meter.MeterID;
                sa.SaPrevious = 1000;
                // SA 1 gets a length of 5000 and SA 2 a length of 10000, both from a previous
                // reading of 1000.
                sa.SaLength = 5000 * saID;
                sa.Save();
            }
            foreach (string type in new[] { "A", "C" })
            {
                var pm = AssetPm.NewAssetPm();
                pm.AssetID = assetID;
                pm.Pm = type;
                pm.FuelID = 1;
                pm.PmPrevious = 0;
                pm.PmLength = 20;
                pm.Save();
            }

            // Each SA's cycle list holds that SA's cycle only.
            var complete = AssetTemplateCompleteInfo.GetInfo(assetID);
            // Two SA rows give two cycle lists, and the list at index i belongs to the SA at the
            // same index of TemplateSaInfoList.
            Assert.Equal(2, complete.SaCycleList.Count);
            for (int i = 0; i < 2; i++)
            {
                Assert.Equal(complete.TemplateSaInfoList[i].AssetSaID, Assert.Single(complete.SaCycleList[i]).AssetSaID);
            }

            // The hierarchy fetch gives the cycles of the PM types up to the highest one.
            Assert.Equal("A", Assert.Single(AssetTemplatePmCyclesInfoList.GetInfoList(assetID, "B")).Pm);
        }

        [Fact]
        public void TemplateWarrantyWithoutATermIsRefused()
        {
            var warranty = AssetTemplateWarranty.NewAssetWarranty();
            warranty.AssetID = NewAsset().AssetID;
            warranty.AssetWarrantyTypeID = 1;
            warranty.AssetWarrantyCategoryID = 1;

            // With no DateCycleID and WarrantyLength the save fails, and the reason is read from
            // the DataPortalException's BusinessException.
            var ex = Assert.Throws<DataPortalException>(() => warranty.Save());
            Assert.Equal(ExceptionResources.AssetWarrantyNew, ex.BusinessException.Message);
        }

        [Fact]
        public void TemplateWarrantyIsSavedAgainAfterItsInsert()
        {
            var warranty = AssetTemplateWarranty.NewAssetWarranty();
            warranty.AssetID = NewAsset().AssetID;
            warranty.AssetWarrantyTypeID = 1;
            warranty.AssetWarrantyCategoryID = 1;
            // A date cycle and a length of 3 give the warranty the term whose absence is refused
            // above.
            warranty.DateCycleID = 1003;
            warranty.WarrantyLength = 3;
            warranty = warranty.Save();

            warranty.AssetWarrantyCost = 1500m;
            // The second save follows the insert on the same object; 1500 read back shows it
            // updated the row.
            warranty.Save();

            Assert.Equal(1500m, AssetTemplateWarranty.Get(warranty.AssetWarrantyID).AssetWarrantyCost);
        }

        [Fact]
        public void TemplateCustomSpecQuantityAboveItsLimitIsRefused()
        {
            // A new spec starts without a quantity; one entered later is still held to 9999.99999.
            var spec = AssetTemplateCustomSpec.NewAssetCustomSpec();
            spec.CustomSpecText = "Tank " + Code(4);
            spec.CustomSpecQty = 10000m;
            // The rule breaks before any save, right on the unsaved object; 9999.99999 is the
            // largest value accepted.
            Assert.False(spec.IsValid);
            spec.CustomSpecQty = 9999.99999m;
            Assert.True(spec.IsValid);
        }

        [Fact]
        public void IncomingAssetGoesLiveAndIsNoTemplate()
        {
            var incoming = NewIncoming(true).Save();
            var assetID = incoming.AssetIdentification.AssetID;
            // An incoming asset without a TemplateName is not a template.
            Assert.False(incoming.AssetIdentification.IsTemplate);
            // Not a template: the template read is refused with the code's own message.
            var refused = Assert.ThrowsAny<Exception>(() => AssetTemplateInfo.GetInfo(assetID));
            // The message is looked for in ToString, which also covers it when the refusal arrives
            // wrapped in another exception.
            Assert.Contains(ExceptionResources.AssetTemplateInfoGet, refused.ToString());

            // Going live gives back the ID of the asset it was given.
            Assert.Equal(assetID, IncomingAsset.IncomingAssetGoLive(assetID, true));
        }

        [Fact]
        public void IncomingAssetIsSavedWithAReplacementMeterTypeItHasNoMeterOf()
        {
            var incoming = NewIncoming(true);
            incoming.AssetReplace.MeterTypeID = 1;
            incoming = incoming.Save();
            // A replacement meter type is set while the incoming asset has no meter, and the save
            // still inserts the asset.
            Assert.True(incoming.AssetIdentification.AssetID > 0);
            // With no meter of that type, MeterID stays null.
            Assert.Null(incoming.AssetReplace.MeterID);
        }

        [Fact]
        public void IncomingAssetCustomSpecQuantityAboveTheLimitIsRefused()
        {
            var spec = IncomingAssetCustomSpec.NewAssetCustomSpec();
            spec.CustomSpecQty = 10000m;
            // The quantity rule is checked on a new incoming spec as soon as the value is set.
            Assert.Contains(spec.BrokenRulesCollection, r => r.Property == "CustomSpecQty");
        }

        [Fact]
        public void IncomingAssetKeepsEveryTireAddedToIt()
        {
            var incoming = NewIncoming(true);
            incoming.AssetTireList.AddTire(0);
            incoming.AssetTireList.AddTire(0);
            for (int i = 0; i < 2; i++)
            {
                // Each added tire is a child of the list, and each gets its own position, 1 and 2,
                // before the save.
                Assert.True(incoming.AssetTireList[i].IsChild);
                incoming.AssetTireList[i].TireID = 1;
                incoming.AssetTireList[i].TirePositionID = i + 1;
            }
            incoming = incoming.Save();
            // Both tire rows reach the database, read back by the new AssetID.
            Assert.Equal(2, AssetTireInfoList.GetInfoList(incoming.AssetIdentification.AssetID).Count);
        }

        [Fact]
        public void IncomingAssetListsKeepEveryNewItemAndRulesHoldTheirLimits()
        {
            // Unsaved items all share their default key, and each list keeps both new items.
            var incoming = NewIncoming(true);
            var fromTemplate = AssetFromTemplate.NewAssetFromTemplate();
            for (int i = 0; i < 2; i++)
            {
                // The top-level Add calls run before the nested lists of item [0] are reached, so
                // item [0] already exists in the first pass.
                incoming.AssetEngineList.AddEngine(0);
                incoming.AssetFuelList.AddFuel(0);
                incoming.AssetTransmissionList.AddTransmission(0);
                incoming.AssetCustomSpecList.AddCustomSpec(0);
                incoming.AssetMeterList.AddMeter(0);
                incoming.AssetPmList.AddPm(0);
                incoming.AssetSaList.AddSa(0);
                incoming.AssetWarrantyList.AddWarranty(0);
                incoming.AssetNoteList.AddNote(0);
                incoming.AssetContactList.AddContact(0);
                incoming.AssetPmList[0].AssetPmCycleList.AddPm(0);
                incoming.AssetSaList[0].AssetSaCycleList.AddSaCyle(0);
                incoming.AssetWarrantyList[0].AssetWarrantyCycleList.AddWarrantyCycle(0);
                incoming.AssetContactList[0].AssetContactRoleList.AddContactRole();
                fromTemplate.AssetMeterList.AddMeter(0);
                fromTemplate.AssetContactList.AddContact(0);
                fromTemplate.AssetContactList[0].AssetContactRoleList.AddContactRole();
            }
            // The lists are of different types; as ICollection each gives its Count, and each must
            // be 2 after two passes.
            Assert.All(new System.Collections.ICollection[]
            {
                incoming.AssetEngineList, incoming.AssetFuelList, incoming.AssetTransmissionList,
                incoming.AssetCustomSpecList, incoming.AssetMeterList, incoming.AssetPmList,
                incoming.AssetSaList, incoming.AssetWarrantyList, incoming.AssetNoteList,
                incoming.AssetContactList, incoming.AssetPmList[0].AssetPmCycleList,
                incoming.AssetSaList[0].AssetSaCycleList, incoming.AssetWarrantyList[0].AssetWarrantyCycleList,
                incoming.AssetContactList[0].AssetContactRoleList, fromTemplate.AssetMeterList,
                fromTemplate.AssetContactList[0].AssetContactRoleList
            }, list => Assert.Equal(2, list.Count));
            // The transmission and template meter lists hold child objects, as the tire list does.
            Assert.True(incoming.AssetTransmissionList[0].IsChild);
            Assert.True(fromTemplate.AssetMeterList[0].IsChild);

            // The upper limits hold for every object, not only for the blank one the rules are
            // registered on.
            var replace = incoming.AssetReplace;
            // 10000 lies past the upper limit of both the depreciation life and the useful life.
            replace.DeprecLifeExpect = 10000;
            replace.UsefulLife = 10000;
            Assert.Contains(replace.BrokenRulesCollection, r => r.Property == "DeprecLifeExpect");
            Assert.Contains(replace.BrokenRulesCollection, r => r.Property == "UsefulLife");
            var replaceFromTemplate = AssetReplaceFromTemplate.NewAssetReplace();
            replaceFromTemplate.DeprecLifeExpect = 10000;
            replaceFromTemplate.UsefulLife = 10000;
            Assert.Contains(replaceFromTemplate.BrokenRulesCollection, r => r.Property == "DeprecLifeExpect");
            Assert.Contains(replaceFromTemplate.BrokenRulesCollection, r => r.Property == "UsefulLife");
            var templateBill = AssetTemplateBill.NewAssetTemplateBill();
            // An override rate of 1000 breaks the limit on both the template bill and the asset
            // bill.
            templateBill.MeterRateOverride = 1000m;
            Assert.Contains(templateBill.BrokenRulesCollection, r => r.Property == "MeterRateOverride");
            var bill = AssetBill.NewAssetBill();
            bill.MeterRateOverride = 1000m;
            Assert.Contains(bill.BrokenRulesCollection, r => r.Property == "MeterRateOverride");
            var tire = AssetTire.NewAssetTires();
            // An air pressure of 1000 breaks the tire's limit.
            tire.AirPressure = 1000;
            Assert.Contains(tire.BrokenRulesCollection, r => r.Property == "AirPressure");
            var asset = FASTER.Business.Asset.Asset.NewAsset();
            // A gross vehicle weight of 10000000 breaks the asset's limit.
            asset.GrossVehicleWeight = 10000000;
            Assert.Contains(asset.BrokenRulesCollection, r => r.Property == "GrossVehicleWeight");
        }

        [Fact]
        public void AssetIsMadeFromTemplate()
        {
            var template = NewIncoming(false);
            template.AssetIdentification.TemplateName = "Tpl " + Code(8);
            template = template.Save();

            // The template read whole, and a new asset filled from it as the template screen does.
            var complete = AssetTemplateCompleteInfo.GetInfo(template.AssetIdentification.AssetID);
            // The identification fields copied below come from this template read, and the bill
            // code from the template's bill info.
            var source = complete.TemplateIdentificationInfo;
            Assert.Equal(template.AssetIdentification.TemplateName, source.TemplateName);
            var asset = AssetFromTemplate.NewAssetFromTemplate();
            var identification = asset.AssetIdentification;
            // A new number with its own prefix, so the asset does not collide with the template's
            // number.
            identification.AssetNumber = "F" + Code(10);
            identification.AssetOrganization = source.AssetOrganization;
            identification.AssetDepartment = source.AssetDepartment;
            identification.AssetShop = source.AssetShop;
            identification.Availability = source.Availability;
            identification.Class = source.Class;
            identification.MakeID = source.MakeID;
            identification.ModelID = source.ModelID;
            identification.StateID = source.StateID;
            identification.Year = source.Year;
            asset.AssetBill.BillCode = complete.TemplateBillInfo.BillCode;
            asset = asset.Save();

            // The look-up by number and organization FLT works because the organization was copied
            // from the template.
            var info = AssetInfo.Get(identification.AssetNumber, "FLT");
            Assert.Equal(asset.AssetIdentification.AssetID, info.AssetID);
            Assert.Equal("PICKUP", info.Class);
            // PICKUP and STD show that the class and bill code came through from the template.
            Assert.Equal("STD", info.BillCode);
        }

        [Fact]
        public void AssetFromTemplateIsRefusedWithoutAssetRights()
        {
            TestConfiguration.SignInWithoutRights();
            // The refusal comes from the factory method itself, before any object exists to save,
            // with the type name in the ObjectAddNotAllowed message.
            var refused = Assert.Throws<System.Security.SecurityException>(() => AssetFromTemplate.NewAssetFromTemplate());
            Assert.Equal(string.Format(ExceptionResources.ObjectAddNotAllowed, "AssetFromTemplate"), refused.Message);
        }

        /// <summary>
        /// Returns an unsaved IncomingAsset filled with the values other tests check: organization
        /// FLT, department ROADS, class PICKUP, make 1, year 2020 and bill code STD. With
        /// isIncomingAsset true it saves as an incoming asset; with false it is meant to be saved
        /// as a template once the caller sets a TemplateName.
        /// </summary>
        internal static IncomingAsset NewIncoming(bool isIncomingAsset)
        {
            var incoming = IncomingAsset.NewIncomingAsset();
            var identification = incoming.AssetIdentification;
            identification.AssetNumber = "I" + Code(10);
            identification.AssetOrganization = "FLT";
            identification.AssetDepartment = "ROADS";
            identification.AssetShop = "FLT";
            identification.Availability = "AVL";
            identification.Class = "PICKUP";
            // License and serial number are made from Code so that look-ups by them find this
            // asset.
            identification.License = Code(8);
            identification.SerialNumber = Code(17);
            identification.MakeID = 1;
            identification.ModelID = 1;
            identification.StateID = 1;
            identification.Year = 2020;
            identification.IsIncomingAsset = isIncomingAsset;
            incoming.AssetBill.BillCode = "STD";
            return incoming;
        }
    }
}
