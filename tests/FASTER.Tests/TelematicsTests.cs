/*
 * Tests that an asset's GPS positions are saved, listed, filtered by day and edited, and that a
 * second position for the same asset and time is refused. They also check that a position reported
 * by VIN under the WebApi ruleset finds its asset, and that DownloadHelper counts the vehicles a
 * local SynoviaApiServer returns. Each test makes its own asset with NewAsset and counts only that
 * asset's rows, so rows from earlier runs don't change the results. xUnit builds a new instance
 * for each test, so the constructor signs in as admin before every one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Csla;
using Csla.Rules;
using FASTER.Application.Common;
using FASTER.Business.Asset;
using FASTER.Business.Helper;
using FASTER.Business.Telematics;
using FASTER.BusinessInfo.Telematics;
using SynoviaApi;
using Xunit;
using static FASTER.Tests.TestData;

namespace FASTER.Tests
{
    /// <summary>
    /// Telematics: an asset's reported positions (GpsLocation, GpsLocationList,
    /// GpsLocationInfo(List)) against db/96_telematics.sql, reported by the program or through the web
    /// API by VIN; and the engine-status download from the Synovia API (DownloadHelper) against a
    /// local stand-in of that service (stubs/SynoviaApi) at the address the caller gives.
    /// </summary>
    [Collection("Database")]
    public class TelematicsTests
    {
        /// <summary>
        /// Every position time is taken from this value, and the duplicate test depends on two
        /// saves sharing it exactly.
        /// </summary>
        private static readonly DateTime Reported = new DateTime(2024, 3, 5, 9, 30, 0);

        public TelematicsTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>
        /// Builds an unsaved position with ignition On; callers keep what Save returns, which
        /// carries the GpsLocationID.
        /// </summary>
        private static GpsLocation Position(int assetID, DateTime date, decimal latitude, decimal longitude)
        {
            var position = GpsLocation.NewGpsLocation();
            position.AssetID = assetID;
            position.LocationDate = date;
            position.Latitude = latitude;
            position.Longitude = longitude;
            position.IgnitionStatusID = (int)IgnitionStatus.On;
            return position;
        }

        [Fact]
        public void PositionsAreStoredListedAndEdited()
        {
            var asset = NewAsset();
            // The object Save returns is kept, since it is the saved instance whose ID the edit
            // below reloads.
            var first = Position(asset.AssetID, Reported, 38.8895m, -77.0353m).Save();
            Position(asset.AssetID, Reported.AddHours(2), 38.9072m, -77.0369m).Save();

            // Both rows belong to this fresh asset alone, so the count is exactly 2.
            Assert.Equal(2, GpsLocationList.GetList(asset.AssetID).Count);
            // With true the list holds a single row, the later of the two (Reported plus two
            // hours), which the next asserts check.
            var latest = GpsLocationInfoList.GetInfoList(asset.AssetID, true).Single();
            Assert.Equal(Reported.AddHours(2), latest.LocationDate);
            Assert.Equal(38.9072m, latest.Latitude);
            Assert.Equal(asset.AssetNumber + " [FLT]", latest.AssetNumberEx);
            // A range's end day is included.
            Assert.Equal(2, GpsLocationInfoList.GetInfoList(asset.AssetID, Reported.Date, Reported.Date).Count);
            // A range starting the next day holds neither position.
            Assert.Empty(GpsLocationInfoList.GetInfoList(asset.AssetID, Reported.Date.AddDays(1), Reported.Date.AddDays(2)));

            // The position is reloaded by ID, changed and saved, then read back through
            // GpsLocationInfo to confirm the stored value.
            var edit = GpsLocation.Get(first.GpsLocationID);
            edit.Latitude = 38.8977m;
            edit.Save();
            Assert.Equal(38.8977m, GpsLocationInfo.GetInfo(first.GpsLocationID).Latitude);
        }

        [Fact]
        public void SecondPositionAtTheSameTimeIsRefused()
        {
            var asset = NewAsset();
            Position(asset.AssetID, Reported, 38.8895m, -77.0353m).Save();
            // Same asset and same LocationDate with other coordinates is still refused. The
            // business error arrives wrapped in a DataPortalException.
            var ex = Assert.Throws<DataPortalException>(() => Position(asset.AssetID, Reported, 40.7128m, -74.0060m).Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
            // The refused save leaves only the first row.
            Assert.Single(GpsLocationList.GetList(asset.AssetID));
        }

        [Fact]
        public void PositionReportedByVinFindsItsAssetAndAnUnknownVinIsRefused()
        {
            var asset = NewAsset();
            var reported = GpsLocation.NewGpsLocation();
            // No AssetID is set; the VIN equals the asset's SerialNumber, and saving under the
            // WebApi ruleset fills AssetID from it.
            reported.VinSerial = asset.SerialNumber;
            reported.LocationDate = Reported;
            reported.Latitude = 38.8895m;
            reported.Longitude = -77.0353m;
            // The ignition is given as text here, and the assert below shows it stored as the
            // IgnitionStatus.Off id.
            reported.IgnitionStatus = "Off";
            reported = reported.Save(ObjectRulesetName.WebApi);
            Assert.Equal(asset.AssetID, reported.AssetID);
            Assert.Equal((int)IgnitionStatus.Off, GpsLocationInfo.GetInfo(reported.GpsLocationID).IgnitionStatusID);

            var unknown = GpsLocation.NewGpsLocation();
            // A fresh random code of serial length.
            unknown.VinSerial = Code(17);
            unknown.LocationDate = Reported;
            unknown.Latitude = 38.8895m;
            unknown.Longitude = -77.0353m;
            var ex = Assert.Throws<ValidationException>(() => unknown.Save(ObjectRulesetName.WebApi));
            Assert.Contains(StringResources.SerialNumberDoesNotExist, ex.Message);
        }

        [Fact]
        public void EngineStatusIsDownloadedFromSynovia()
        {
            // FreePort picks an unused loopback port, and the using block shuts the server down
            // after the asserts.
            using (var synovia = new SynoviaApiServer(FreePort()))
            {
                string apiKey = Code(12);
                // Three vehicles share one key, while the request names only two of them.
                synovia.AddVehicle(apiKey, "V100");
                synovia.AddVehicle(apiKey, "V200");
                synovia.AddVehicle(apiKey, "V300");

                string json = null;
                var parameters = new Dictionary<string, string> { { "CustomerAPIKey", apiKey }, { "vehicleids", "V100,V300" } };
                // The result is the number of vehicles in the answer (2 for V100 and V300), and
                // json receives the raw answer through ref.
                Assert.Equal(2, DownloadHelper.SynoviaApiDownloaderExecution(synovia.Url, "s0136", parameters, ref json));
                Assert.Contains("\"@VehicleID\":\"V100\"", json);
                Assert.Contains("\"@VehicleID\":\"V300\"", json);
                // V200 is registered under the same key, so its absence shows the answer is
                // limited to the named vehicles.
                Assert.DoesNotContain("V200", json);
            }
        }

        /// <summary>
        /// An unknown key and an unsupported API id both give -1, while a known key with an unknown
        /// vehicle gives 0; json is filled in every case.
        /// </summary>
        [Theory]
        [InlineData("s0136", false, "V100", -1, "Invalid customer API key")]
        [InlineData("s0136", true, "V999", 0, "\"@Code\":\"1\"")]
        [InlineData("s0999", true, "V100", -1, "Synovia API s0999 is not supported")]
        public void DownloadWithUnknownKeyNoDataOrUnsupportedApiIsNotCounted(string apiID, bool knownKey, string vehicleID, int expected, string answer)
        {
            using (var synovia = new SynoviaApiServer(FreePort()))
            {
                string apiKey = Code(12);
                synovia.AddVehicle(apiKey, "V100");

                string json = null;
                // When knownKey is false, a fresh random key is sent that was never added to the
                // server.
                var parameters = new Dictionary<string, string> { { "CustomerAPIKey", knownKey ? apiKey : Code(12) }, { "VehicleIDS", vehicleID } };
                Assert.Equal(expected, DownloadHelper.SynoviaApiDownloaderExecution(synovia.Url, apiID, parameters, ref json));
                Assert.Contains(answer, json);
            }
        }
    }
}
