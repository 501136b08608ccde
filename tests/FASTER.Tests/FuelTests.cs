/*
 * Tests the fuel business objects end to end against the database. The constructor builds a fresh
 * asset with an unleaded fuel slot, an odometer at 1000 and a vendor site pump. Each test then
 * saves fuelings through NewFueling and checks what the data portal stores or refuses: cost and
 * markup, meter readings, asset history postings, PM fuel cycles, road tax and the search list.
 * xUnit runs the constructor again for every test, so no test sees another test's fueling or
 * reading on its own asset.
 */
using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.Business.Fuel;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Fuel;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Fuel transactions: a fueling of an asset at a vendor's site pump with its odometer
    /// reading (validated against the meter's other readings), its cost with a markup, posted to the
    /// asset's cost history; road tax of a site pump and of a fueling there; the advanced fuel
    /// search. Against the loaded database (db/start, db/85_fuel.sql); each test makes its own
    /// asset, vendor and site pump.
    /// </summary>
    [Collection("Database")]
    public class FuelTests
    {
        /// <summary>
        /// The acquisition date is two weeks before the fueling date, so the odometer's starting
        /// reading comes before every fueling reading in date order.
        /// </summary>
        private static readonly DateTime Acquired = new DateTime(2024, 3, 1, 8, 0, 0);
        /// <summary>
        /// Every test fuels in March 2024, which is why MarchFuel1 reads the history of month 3 of
        /// 2024.
        /// </summary>
        private static readonly DateTime Fueled = new DateTime(2024, 3, 15, 10, 0, 0);

        /// <summary>
        /// This is the saved odometer, which holds the meter's and the asset's IDs. Later tests
        /// re-read it with AssetMeter.Get to see the reading that fuelings moved.
        /// </summary>
        private readonly AssetMeter _odometer;
        private readonly VendorFuelSitePump _sitePump;
        /// <summary>
        /// This is the asset's department as stored after saving. Each fueling and its meter
        /// reading carries it.
        /// </summary>
        private readonly int _departmentID;

        public FuelTests()
        {
            // This must run before any Save, because the data portal calls in the constructor need
            // a signed-in user.
            TestConfiguration.SignInAsAdmin();

            var asset = Asset.NewAsset();
            asset.AssetNumber = "F" + VendorTests.Code(10);
            asset.AssetOrganization = "FLT";
            asset.AssetDepartment = "ROADS";
            asset.AssetShop = "FLT";
            asset.Availability = "AVL";
            asset.Class = "PICKUP";
            asset.BillCode = "STD";
            asset.License = VendorTests.Code(8);
            asset.SerialNumber = VendorTests.Code(17);
            asset.MakeID = 1;
            asset.ModelID = 1;
            asset.StateID = 1;
            asset.Year = 2020;
            asset = asset.Save();

            // Unleaded is the asset's first fuel in its cost history.
            var fuel = AssetFuel.NewAssetFuel();
            fuel.AssetID = asset.AssetID;
            fuel.FuelID = 1;
            fuel.HistoryQtyReference = 1;
            fuel.Save();

            var meter = AssetMeter.NewAssetMeter();
            meter.AssetID = asset.AssetID;
            meter.MeterTypeID = 1;
            meter.Digit = 6;
            meter.ActualReading = 1000;
            meter.AcquireReading = 1000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = Acquired;
            // The readings of 1000 are the baseline. A delete of a fueling must bring
            // ActualReading back to this value, and a lower fueling reading is judged against the
            // readings above it.
            _odometer = meter.Save();
            _departmentID = TLDepartmentInfo.GetAssetDepartmentID(asset.AssetID);

            // The pump sells fuel (product type 1), which is posted to history.
            int vendorID = VendorTests.NewVendor().VendorID;
            var sitePump = VendorFuelSitePump.NewVendorFuelSitePump();
            sitePump.VendorID = vendorID;
            sitePump.VendorFuel.VendorID = vendorID;
            sitePump.VendorFuel.FuelID = 1;
            sitePump.VendorFuel.ProductCode = "P" + VendorTests.Code(4);
            sitePump.VendorFuel.ProductTypeID = (int)AssetHistoryDisbursementProductType.Fuel;
            sitePump.VendorFuelSite.VendorID = vendorID;
            sitePump.VendorFuelSite.FuelSite = VendorTests.Code(8);
            sitePump.VendorFuelSite.FuelSiteDesc = "Site";
            sitePump.VendorFuelPump.FuelPump = "1";
            sitePump.VendorFuelPump.FuelPumpDesc = "Pump one";
            // The site, pump and vendor fuel are saved in one call through the site pump. Tests
            // read back the saved copy's IDs and FuelSite, so it must replace the local unsaved
            // one.
            _sitePump = sitePump.Save();
        }

        /// <summary>
        /// Builds an unsaved fueling of 10 units at 3 each, for a cost of 30, with one odometer
        /// reading tagged as a fuel meter source on the same date. When a markup ID is given, it
        /// sets a 0.10 markup and turns ApplyMarkup on. Otherwise both are left off.
        /// </summary>
        private FuelTransaction NewFueling(DateTime date, int reading, int? fuelMarkupID = null)
        {
            var transaction = FuelTransaction.NewFuelTransaction();
            transaction.AssetID = _odometer.AssetID;
            transaction.TransactionDate = date;
            transaction.VendorFuelSitePumpID = _sitePump.VendorFuelSitePumpID;
            transaction.VendorID = _sitePump.VendorID;
            transaction.FuelID = 1;
            transaction.DepartmentID = _departmentID;
            transaction.TransactionTypeID = 1;
            transaction.Qty = 10m;
            transaction.CalculatedUnitCost = 3m;
            transaction.FuelMarkupID = fuelMarkupID;
            transaction.Markup = fuelMarkupID.HasValue ? 0.10m : (decimal?)null;
            transaction.ApplyMarkup = fuelMarkupID.HasValue;
            transaction.AddMeterReading(reading, _odometer.MeterID, 0, true, false, _departmentID, (int)MeterSource.Fuel, date, false, null);
            return transaction;
        }

        /// <summary>
        /// Returns the first fuel quantity in the asset's March 2024 history. The asset's unleaded
        /// fuel was given history slot 1 in the constructor.
        /// </summary>
        private decimal? MarchFuel1(bool isIncludeMarkup = false)
        {
            return AssetHistoryInfo.GetInfo(_odometer.AssetID, 3, 2024, false, isIncludeMarkup).QtyFuel1;
        }

        [Fact]
        public void FuelingWithReadingAndMarkupGivesBackWhatWasPutIn()
        {
            // A current general markup of ten percent.
            var markups = FuelMarkupList.NewFuelMarkupList();
            markups.AddFuelMarkup(4, 1, 0.10m, true, null);
            markups.Update();
            int fuelMarkupID = markups.Single().FuelMarkupID;
            Assert.Equal(fuelMarkupID, FuelMarkupInfo.GetCurrentMarkup(1, "General").FuelMarkupID);

            // The fueling is saved with reading 1200. This is above the 1000 baseline, so meter
            // validation lets it through without confirmation.
            var saved = NewFueling(Fueled, 1200, fuelMarkupID).Save();

            var fetched = FuelTransaction.Get(saved.TransactionID);
            Assert.Equal(Fueled, fetched.TransactionDate);
            // The cost is 10 × 3 = 30. With the 10 percent markup, 30 × 1.10 = 33.
            Assert.Equal(30m, fetched.Cost);
            Assert.Equal(33m, fetched.CostWithMarkup);
            Assert.Equal("General", fetched.FuelMarkupTypeDesc);
            Assert.Equal(_sitePump.VendorFuelSite.FuelSite, fetched.FuelSite);
            Assert.Equal(1200, Assert.Single(fetched.FuelMeterList).Reading);
            // Saving the fueling also moves the odometer's actual reading from 1000 to 1200.
            Assert.Equal(1200, AssetMeter.Get(_odometer.MeterID).ActualReading);
            Assert.Equal(10m, MarchFuel1());

            // An edit of the quantity posts the difference.
            fetched.Qty = 12m;
            fetched.Save();
            Assert.Equal(12m, FuelTransaction.Get(saved.TransactionID).Qty);
            // History shows 12 and not 10 + 12 = 22. The edit posts only the difference of 2.
            Assert.Equal(12m, MarchFuel1());

            // A delete takes the reading and the posting back.
            var leaving = FuelTransaction.Get(saved.TransactionID);
            leaving.Delete();
            leaving.Save();
            Assert.Empty(FuelTransactionInfoList.GetInfoList(_odometer.AssetID));
            // With the fueling's 1200 reading gone, the meter falls back to its acquisition
            // reading.
            Assert.Equal(1000, AssetMeter.Get(_odometer.MeterID).ActualReading);
            Assert.Equal(0m, MarchFuel1());
        }

        [Fact]
        public void ReadingBelowThePreviousOneIsRefusedUnlessConfirmed()
        {
            NewFueling(Fueled, 1200).Save();

            // This fueling is a day later but reads 1100, which is below the 1200 saved first.
            var lower = NewFueling(Fueled.AddDays(1), 1100);
            var ex = Assert.Throws<DataPortalException>(() => lower.Save());
            Assert.Equal(StringResources.ErrorInMeter, ex.BusinessException.Message);
            // The refused save leaves only the first fueling on the asset.
            Assert.Single(FuelTransactionInfoList.GetInfoList(_odometer.AssetID));

            // Confirmed by the user, the same reading is taken.
            var confirmed = NewFueling(Fueled.AddDays(1), 1100);
            // Setting the validation option with the LessThanPreviousReading message is what lets
            // the same lower reading through on save.
            confirmed.FuelMeterList[0].ValidationOptionSelected = true;
            confirmed.FuelMeterList[0].MeterValidationErrorMsg = StringResources.LessThanPreviousReading;
            confirmed = confirmed.Save();
            Assert.Equal(1100, Assert.Single(FuelTransaction.Get(confirmed.TransactionID).FuelMeterList).Reading);
        }

        [Fact]
        public void MeterEditedWithoutANewReadingKeepsItsReading()
        {
            int transactionID = NewFueling(Fueled, 1200).Save().TransactionID;

            var fetched = FuelTransaction.Get(transactionID);
            // Only the override flag changes here. The reading and the date must survive the save
            // unchanged.
            fetched.FuelMeterList[0].IsOverride = true;
            fetched.Save();

            var meter = Assert.Single(FuelTransaction.Get(transactionID).FuelMeterList);
            Assert.Equal(1200, meter.Reading);
            Assert.Equal(Fueled, meter.TransactionDate);
        }

        [Fact]
        public void SecondFuelingAtTheSamePumpAndTimeIsRefused()
        {
            NewFueling(Fueled, 1200).Save();
            // The higher reading of 1300 passes meter validation. The EntityExist refusal
            // therefore comes from the repeated pump and time, not from the meter.
            var again = NewFueling(Fueled, 1300);
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void FuelQuantityOfAnAssetIsTheSumOfItsFuelings()
        {
            // Inline SQL, ROUND(ISNULL(SUM(Qty), 0), 0): none yet is 0.
            Assert.Equal(0, FuelTransaction.GetFuelTransactionQty(_odometer.AssetID, 1));
            NewFueling(Fueled, 1200).Save();
            NewFueling(Fueled.AddDays(1), 1300).Save();
            // Two fuelings of 10 each give 20.
            Assert.Equal(20, FuelTransaction.GetFuelTransactionQty(_odometer.AssetID, 1));
        }

        [Fact]
        public void FuelUsedBringsAPmFuelCycleDue()
        {
            // PM "A" every 20 of unleaded, from none used.
            var pm = AssetPm.NewAssetPm();
            pm.AssetID = _odometer.AssetID;
            pm.Pm = "A";
            pm.FuelID = 1;
            pm.PmPrevious = 0;
            // With a previous value of 0 and a length of 20, the cycle falls due once 20 units of
            // fuel 1 have been used.
            pm.PmLength = 20;
            pm.Save();
            string assetNumber = AssetInfo.Get(_odometer.AssetID).AssetNumber;

            NewFueling(Fueled, 1200).Save();
            // After one fueling, 10 of 20 units are used, so the cycle is not due.
            Assert.False(Pm.Get(_odometer.AssetID, "A").PmFuelCycleList.Single().IsPmFuelCycleDue);
            // Usage remaining is reported as a string: 20 − 10 = 10.
            Assert.Equal("10", AssetPmCyclesInfoList.GetInfoList(_odometer.AssetID).Single().UsageRemainingtillDue);
            // While usage remains, the asset is absent from this due list.
            Assert.DoesNotContain(PmCycleInfoList.GetInfoListByVariance(0, 0), c => c.AssetNumber == assetNumber);

            // The second fueling uses up the cycle: the fueling flags it and the due lists show it.
            NewFueling(Fueled.AddDays(1), 1300).Save();
            Assert.True(Pm.Get(_odometer.AssetID, "A").PmFuelCycleList.Single().IsPmFuelCycleDue);
            // After two fuelings of 10, the usage is 20 and 20 − 20 = 0 remains.
            Assert.Equal("0", AssetPmCyclesInfoList.GetInfoList(_odometer.AssetID).Single().UsageRemainingtillDue);
            // Reaching the length exactly counts as overdue by 0 in the due list.
            Assert.Equal("Overdue by: 0 Fuel", PmCycleInfoList.GetInfoListByVariance(0, 0).Single(c => c.AssetNumber == assetNumber).DueIn);
        }

        [Fact]
        public void RoadTaxPeriodsOfAPumpMayNotOverlap()
        {
            var roadTax = FuelRoadTax.NewFuelRoadTax();
            roadTax.VendorFuelSitePumpID = _sitePump.VendorFuelSitePumpID;
            roadTax.UnitID = 3;
            roadTax.FuelRoadTaxTypeID = 1;
            roadTax.FuelRoadTaxValue = 0.184m;
            roadTax.EffectiveStartDateTime = new DateTime(2024, 1, 1);
            roadTax.EffectiveEndDateTime = new DateTime(2024, 12, 31);
            roadTax = roadTax.Save();

            var fetched = FuelRoadTax.GetFuelRoadTax(roadTax.FuelRoadTaxID);
            Assert.Equal(0.184m, fetched.FuelRoadTaxValue);
            Assert.Equal("Gallon", fetched.UnitMeasure);
            Assert.Equal(new DateTime(2024, 12, 31), fetched.EffectiveEndDateTime);

            var overlapping = FuelRoadTax.NewFuelRoadTax();
            overlapping.VendorFuelSitePumpID = _sitePump.VendorFuelSitePumpID;
            overlapping.UnitID = 3;
            overlapping.FuelRoadTaxTypeID = 1;
            overlapping.FuelRoadTaxValue = 0.2m;
            overlapping.EffectiveStartDateTime = new DateTime(2024, 6, 1);
            // This period runs from June 2024 into 2025, which overlaps the saved 2024 period at
            // the same pump.
            overlapping.EffectiveEndDateTime = new DateTime(2025, 5, 31);
            var ex = Assert.Throws<DataPortalException>(() => overlapping.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);

            // Once the first is obsolete the second period is free.
            fetched.IsObsolete = true;
            fetched.Save();
            // No assertion follows. The save completing without a DataPortalException is the check
            // that obsolete periods no longer count.
            overlapping.Save();
        }

        [Fact]
        public void RoadTaxOfAFuelingIsTheRateInEffectAtItsPumpTimesItsQuantity()
        {
            var roadTax = FuelRoadTax.NewFuelRoadTax();
            roadTax.VendorFuelSitePumpID = _sitePump.VendorFuelSitePumpID;
            roadTax.UnitID = 3;
            roadTax.FuelRoadTaxTypeID = 1;
            roadTax.FuelRoadTaxValue = 0.184m;
            roadTax.EffectiveStartDateTime = new DateTime(2024, 1, 1);
            roadTax.EffectiveEndDateTime = new DateTime(2024, 12, 31);
            roadTax.Save();

            // Inline SQL over the table-valued function faster.fx_FuelRoadTax: 10 gallons at 0.184.
            Assert.Equal(1.84m, FuelRoadTax.GetRoadTaxCost(10m, 3m, Fueled, _sitePump.VendorFuelSitePumpID));
            // No rate is in effect at the pump on this date, so the cost is 0 rather than null.
            Assert.Equal(0m, FuelRoadTax.GetRoadTaxCost(10m, 3m, new DateTime(2025, 2, 1), _sitePump.VendorFuelSitePumpID));
        }

        [Fact]
        public void AdvancedSearchFindsTheFuelingsOfTheAssetOnTheDayWithTheirFueler()
        {
            var fueler = Person.NewPerson();
            fueler.FirstName = "Fuel";
            fueler.LastName = VendorTests.Code(10);
            fueler.EmployeeNumber = "E" + VendorTests.Code(8);
            fueler.EmployeeTitle = "Driver";
            fueler.TimeZoneID = 1;
            fueler = fueler.Save();
            var fueling = NewFueling(Fueled, 1200);
            fueling.DisbursementID = 2;
            // The fueler's employee number goes into the disbursement detail. The search row
            // resolves it to the fueler's first and last name.
            fueling.DisbursementDetail = fueler.EmployeeNumber;
            fueling = fueling.Save();
            // This fueling is on the next day and must be left out by the one-day range.
            NewFueling(Fueled.AddDays(1), 1300).Save();

            // The search panel's inline SQL; a same-day range is that whole day.
            string assetNumber = AssetInfo.Get(_odometer.AssetID).AssetNumber;
            // Both range ends are Fueled.Date at midnight. The 10:00 fueling is still found,
            // because the range covers the whole day.
            var list = FuelSearchInfoList.GetInfoList(new FuelSearchCriteria(assetNumber, true, string.Empty, 0, 0, 0,
                Fueled.Date, Fueled.Date, string.Empty, string.Empty, string.Empty));
            var row = Assert.Single(list);
            Assert.Equal(fueling.TransactionID, row.TransactionID);
            Assert.Equal("Fuel " + fueler.LastName, row.FullName);
            // The meter description starts with a space before the reading and the meter type
            // name.
            Assert.Equal(" 1200 Odometer", row.MeterDesc);
            // Two fuelings on one asset stay far below the list's record limit.
            Assert.False(list.ExceedsMaxRecords);
        }

        [Fact]
        public void NewCurrentGeneralMarkupReplacesTheOldOne()
        {
            var markups = FuelMarkupList.NewFuelMarkupList();
            // This first current markup must lose its current flag once the next one is added.
            markups.AddFuelMarkup(4, 2, 0.05m, true, null);
            markups.Update();
            var newer = FuelMarkupList.NewFuelMarkupList();
            newer.AddFuelMarkup(4, 1, 0.08m, true, null);
            newer.Update();

            Assert.False(FuelMarkup.Get(markups.Single().FuelMarkupID).IsCurrent);
            // Passing null as the first argument still finds the current General markup.
            var current = FuelMarkupInfo.GetCurrentMarkup(null, "General");
            Assert.Equal(newer.Single().FuelMarkupID, current.FuelMarkupID);
            // The markup of 0.08 is described as a percentage.
            Assert.Equal(StringResources.FuelMarkupValueDescPercentage, current.FuelMarkupValueDesc);
        }
    }
}
