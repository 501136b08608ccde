using System;
using System.IO;
using System.Linq;
using FASTER.Application.Common;
using FASTER.Business.CFI;
using FASTER.Business.Fuel;
using FASTER.BusinessInfo.Fuel;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Job 26, fuel import: a vendor's import configuration with its layout and a field validation,
    /// and a comma-separated file from a local folder imported by that configuration into the
    /// staging rows (inventory.TempFuelTransaction), rejected rows with their errors. Against the
    /// loaded database (db/start, db/87_fuelimport.sql); each test makes its own vendor.
    /// </summary>
    [Collection("Database")]
    public class FuelImportTests
    {
        private const int TransactionNumberField = 1, AssetNumberField = 2, TransactionDateTimeField = 4, QuantityField = 7, UnitCostField = 8;

        public FuelImportTests()
        {
            TestConfiguration.SignInAsAdmin();
        }

        [Fact]
        public void FileIsImportedIntoStagingByTheConfiguredLayout()
        {
            int vendorID = VendorTests.NewVendor().VendorID;
            var configuration = FuelImportConfiguration.NewFuelImportConfiguration();
            configuration.FuelImportConfigurationDesc = "Import " + TestData.Code(6);
            configuration.VendorID = vendorID;
            configuration.DelimeterID = 1;
            int column = 0;
            foreach (var field in new[] { TransactionNumberField, AssetNumberField, TransactionDateTimeField, QuantityField, UnitCostField })
            {
                configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, field, null, StringResources.UnitCost,
                    StringResources.AssetNumber, StringResources.DateTimeCombined);
                configuration.FuelImportLayoutList[column].StartValue = ++column;
            }
            configuration.FuelImportLayoutList[2].FieldFormat = "yyyyMMddHHmm";
            configuration = configuration.Save();

            var saved = FuelImportConfiguration.Get(configuration.FuelImportConfigurationID);
            Assert.Equal(vendorID, saved.VendorID);
            Assert.Equal(new[] { "Transaction Number", "Asset Number", "Transaction DateTime", "Quantity", "Unit Cost" },
                saved.FuelImportLayoutList.OrderBy(layout => layout.StartValue).Select(layout => layout.FieldDesc));

            // A quantity over 100 is refused.
            var validation = FuelImportValidation.NewFuelImportValidation();
            validation.FuelImportConfigurationID = saved.FuelImportConfigurationID;
            validation.FieldID = QuantityField;
            validation.FuelImportOperatorID = (int)Operator.GreaterThan;
            validation.FromValue = "100";
            validation.Save();

            string folder = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8));
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "fuel.csv");
            File.WriteAllLines(file, new[]
            {
                "T1,A100,202403151000,12.5,3.10",
                "T2,A101,202403151100,500,3.10",
                "T3,A102,2024-03-15,10,3.10"
            });

            int rejected = 0, successful = 0, withErrors = 0;
            var guid = Guid.NewGuid();
            var importTransaction = new ImportTransaction { Configuration = FuelImportConfigurationInfo.GetInfo(null, vendorID) };
            using (var reader = new StreamReader(file))
                importTransaction.Import(ref rejected, ref successful, ref withErrors, reader, guid, 3, "MAIN", ".csv");
            Directory.Delete(folder, true);

            Assert.Equal(new[] { 1, 1, 1 }, new[] { rejected, successful, withErrors });
            var staged = TempFuelTransactionInfoList.GetInfoList(false, guid);
            Assert.Equal(new[] { "A100", "A102" }, staged.Select(row => row.AssetID));
            Assert.Equal("2024-03-15 10:00:00", staged[0].TransactionDate);
            Assert.Equal(TransactionDateTimeField, staged[1].ReasonID);

            var rejectedRow = TempFuelTransactionInfoList.GetInfoList(true, guid).Single();
            Assert.Equal("500", rejectedRow.Qty);
            Assert.Equal(QuantityField, rejectedRow.ReasonID);
            Assert.Equal(QuantityField, TempFuelTransactionErrorsInfoList.GetInfoListByTransactionID(rejectedRow.TransactionID).Single().ColumnID);
        }

        [Fact]
        public void FieldPlacedTwiceInALayoutIsRefused()
        {
            var layouts = FuelImportConfiguration.NewFuelImportConfiguration().FuelImportLayoutList;
            layouts.AddFuelImportLayoutItem(0, QuantityField, "Quantity", null, null, null);

            var ex = Assert.Throws<Exception>(() => layouts.AddFuelImportLayoutItem(0, QuantityField, "Quantity", null, null, null));
            Assert.Equal(string.Format(StringResources.EntityExist, "FuelImportLayout"), ex.Message);
        }
    }
}
