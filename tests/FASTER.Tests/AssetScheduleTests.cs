using System;
using System.Linq;
using Csla;
using FASTER.Application.Common;
using FASTER.Application.TableLookup;
using FASTER.Business.Asset;
using FASTER.BusinessInfo.Asset;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Jobs 13-14, an asset's cycles: meters and their readings (validated against the readings
    /// before and after them), the begin-FY reset, engine idle hours, and PM and SA schedules with
    /// their cycles and due list, against the loaded database (db/start, db/61_asset_cycles.sql).
    /// Each test makes its own asset (organization and shop FLT, codes of db/60_asset.sql) under a
    /// fresh number. A second reading needs the meter-reading import in the integration catalogue
    /// (AssetMeterTransaction.ValidateMeter looks it up).
    /// </summary>
    [Collection("Database")]
    public class AssetScheduleTests
    {
        private static readonly DateTime Acquired = new DateTime(2023, 1, 10, 8, 0, 0);

        public AssetScheduleTests()
        {
            // Signed in as the program signs in (job 1).
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>An odometer (max. 5000 a reading) acquired at 1000.</summary>
        private static AssetMeter NewOdometer(int assetID)
        {
            var meter = AssetMeter.NewAssetMeter();
            meter.AssetID = assetID;
            meter.MeterTypeID = 1;
            meter.Digit = 6;
            meter.ActualReading = 1000;
            meter.AcquireReading = 1000;
            meter.BeginFYReading = 1000;
            meter.TransactionDate = Acquired;
            return meter.Save();
        }

        private static AssetMeterTransaction Reading(AssetMeter meter, int reading, DateTime date)
        {
            var transaction = AssetMeterTransaction.NewAssetMeterTransaction();
            transaction.MeterID = meter.MeterID;
            transaction.MeterSourceID = (int)MeterSource.AssetMeter;
            transaction.Reading = reading;
            transaction.TransactionDate = date;
            transaction.IsValidMeterTransaction = true;
            transaction.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(meter.AssetID);
            return transaction;
        }

        [Fact]
        public void MeterReadingsMoveTheActualReading()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);

            // The meter's first reading is its acquire reading.
            var first = AssetMeterTransactionInfo.GetFirstMeterTransaction(meter.MeterID);
            Assert.Equal(1000, first.Reading);
            Assert.Equal(Acquired, first.TransactionDate);

            Reading(meter, 1800, Acquired.AddDays(30)).Save();
            Reading(meter, 1400, Acquired.AddDays(10)).Save();

            var saved = AssetMeter.Get(meter.MeterID);
            Assert.Equal(1800, saved.ActualReading);
            Assert.Equal(800, saved.LifeToDate);
            Assert.Equal(new[] { 1000, 1400, 1800 }, AssetMeterTransactionInfoList.GetInfoList(meter.MeterID).Select(t => t.Reading));
            Assert.Equal(1800, AssetMeterTransaction.GetLastMeterTransaction(meter.MeterID).Reading);

            // Editing the first reading moves the acquire and begin-FY readings with it.
            var acquire = AssetMeterTransaction.Get(first.MeterTransactionID);
            acquire.Reading = 900;
            acquire.Save();
            saved = AssetMeter.Get(meter.MeterID);
            Assert.Equal(900, saved.AcquireReading);
            Assert.Equal(900, saved.LifeToDate);
            Assert.Equal(900, saved.YearToDate);

            // A new fiscal year starts from the actual reading (the asset's shop is in zone 1).
            Assert.True(saved.ResetBeginFYReading(1));
            Assert.Equal(1800, AssetMeter.Get(meter.MeterID).BeginFYReading);
        }

        [Fact]
        public void AcquireReadingAboveTheNextReadingIsRefused()
        {
            var meter = NewOdometer(NewAsset().AssetID);
            Reading(meter, 1400, Acquired.AddDays(10)).Save();

            var acquire = AssetMeterTransaction.Get(AssetMeterTransactionInfo.GetFirstMeterTransaction(meter.MeterID).MeterTransactionID);
            acquire.Reading = 1500;
            var ex = Assert.Throws<DataPortalException>(() => acquire.Save());
            Assert.Equal(StringResources.AcquireReadingMustValid, ex.BusinessException.Message);
            Assert.Equal(1000, AssetMeter.Get(meter.MeterID).AcquireReading);
        }

        [Fact]
        public void PmSchedulesKeepTheirCyclesAndDueList()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);

            var byMeter = AssetPm.NewAssetPm();
            byMeter.AssetID = asset.AssetID;
            byMeter.Pm = "A";
            byMeter.AssetMeterID = meter.MeterID;
            byMeter.PmPrevious = 1000;
            byMeter.PmLength = 5000;
            byMeter.Save();

            var byDate = AssetPm.NewAssetPm();
            byDate.AssetID = asset.AssetID;
            byDate.Pm = "B";
            byDate.DateCycleID = (int)PmCycle.Months;
            byDate.PmDatePreviousDate = Acquired;
            byDate.PmLength = 6;
            byDate = byDate.Save();

            // The schedules as the PM handler reads them: next due is previous plus the length.
            var pmA = Pm.Get(asset.AssetID, "A");
            Assert.Equal(6000, pmA.PmMeterCycleList.Single().NextDue);
            Assert.Equal(Acquired.AddMonths(6), Pm.Get(asset.AssetID, "B").PmDateCycleList.Single().NextDue);

            // A PM done at 1800 rolls the meter cycle on.
            var cycle = pmA.PmMeterCycleList.Single();
            cycle.PreviousDue = 1800;
            cycle.NextDue = cycle.CalculateNextDue();
            pmA.Save();

            var due = AssetPmCyclesInfoList.GetInfoList(asset.AssetID);
            Assert.Equal(new[] { "A", "B" }, due.Select(c => c.Pm));
            Assert.Equal("6800", due[0].Next);
            Assert.Equal("5800", due[0].UsageRemainingtillDue);
            Assert.Equal("Months", due[1].PmCycleTypeDesc);

            var removed = AssetPm.Get(byDate.AssetPmID);
            removed.Delete();
            removed.Save();
            Assert.Equal("A", AssetPmCyclesInfoList.GetInfoList(asset.AssetID).Single().Pm);

            // One schedule of a type per asset.
            var again = AssetPm.NewAssetPm();
            again.AssetID = asset.AssetID;
            again.Pm = "A";
            again.AssetMeterID = meter.MeterID;
            again.PmPrevious = 1000;
            again.PmLength = 3000;
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void SaScheduleRollsOnItsMeterCycle()
        {
            var asset = NewAsset();
            var meter = NewOdometer(asset.AssetID);

            var sa = AssetSa.NewAssetSa();
            sa.AssetID = asset.AssetID;
            sa.SaID = 1;
            sa.AssetMeterID = meter.MeterID;
            sa.SaPrevious = 1000;
            sa.SaLength = 20000;
            sa = sa.Save();

            var saved = AssetSa.GetSaWithMeterInterval(sa.AssetSaID);
            Assert.Equal(21000, saved.SaNext);
            Assert.Equal("Odometer", saved.MeterDesc);
            saved.SaPrevious = 1800;
            saved.Save();
            Assert.Equal(21800, AssetSa.GetSaWithMeterInterval(sa.AssetSaID).SaNext);

            var again = AssetSa.NewAssetSa();
            again.AssetID = asset.AssetID;
            again.SaID = 1;
            again.AssetMeterID = meter.MeterID;
            again.SaLength = 10000;
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void EngineIdleHoursAreTakenOncePerDay()
        {
            var asset = NewAsset();
            var idle = AssetEngineIdleHours.NewAssetEngineIdleHours();
            idle.AssetID = asset.AssetID;
            idle.IdleHoursDate = Acquired.Date;
            idle.IdleHours = 2.5m;
            idle.Save();

            var again = AssetEngineIdleHours.NewAssetEngineIdleHours();
            again.AssetID = asset.AssetID;
            again.IdleHoursDate = Acquired.Date;
            again.IdleHours = 1m;
            var ex = Assert.Throws<DataPortalException>(() => again.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void SecondMeterOfATypeIsRefused()
        {
            var asset = NewAsset();
            NewOdometer(asset.AssetID);
            var ex = Assert.Throws<DataPortalException>(() => NewOdometer(asset.AssetID));
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Theory]
        [InlineData(900, 20, "MeterReadingPlusOffset")]
        [InlineData(1200, -5, "TransactionDateBeforeAcquireReadingTransaction")]
        [InlineData(1000, 0, "ReadingAlreadyExistForDateAndTime")]
        [InlineData(1100, 20, "InvalidReadingBasedOnPrevOrNextTransaction")]
        [InlineData(1600, 5, "InvalidReadingBasedOnPrevOrNextTransaction")]
        [InlineData(9000, 40, "ReadingExceedMaxMeterLimit")]
        [InlineData(1234567, 40, "MeterReadingGreaterThanDigits")]
        public void ReadingOutOfLineIsRefused(int reading, int days, string message)
        {
            var meter = NewOdometer(NewAsset().AssetID);
            Reading(meter, 1500, Acquired.AddDays(10)).Save();

            var ex = Assert.Throws<DataPortalException>(() => Reading(meter, reading, Acquired.AddDays(days)).Save());
            Assert.Equal(typeof(StringResources).GetProperty(message).GetValue(null), ex.BusinessException.Message);
            Assert.Equal(1500, AssetMeter.Get(meter.MeterID).ActualReading);
        }
    }
}
