/*
 * Tests the fuel import against the shared database: saving import configurations with their
 * layouts, validations, record validations and transformations, and importing comma-separated
 * lines into staging rows through ImportTransaction. They also cover posting staged rows as fuel
 * transactions and running the automatic import from a network folder. NewConfiguration, Line and
 * Settings are also used by the file-server tests. NewConfiguration places nine fields in columns
 * 1 to 9 and refuses quantities over 100, and Line writes a row in that same order, so a quantity
 * of 500 is rejected. Stage feeds lines through a new configuration and returns the run's Guid, by
 * which staging rows are then queried.
 */
using System;
using System.IO;
using System.Linq;
using FASTER.Application.Common;
using FASTER.Application.FieldConfiguration;
using FASTER.Application.TableLookup;
using FASTER.Business.CFI;
using FASTER.Business.Fuel;
using FASTER.Business.Vendor;
using FASTER.BusinessInfo.Fuel;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Fuel import: a vendor's import configuration with its layout and a field validation,
    /// and a comma-separated file from a local folder imported by that configuration into the
    /// staging rows (inventory.TempFuelTransaction), rejected rows with their errors; the automatic
    /// run (FuelImportList.ImportFuelAutomatic) of the fuel import integration (1) over a network
    /// folder, and staged rows, a rejected one repaired, posted as fuel transactions. Against the
    /// loaded database (db/start, db/87_fuelimport.sql); each test makes its own vendor. The run
    /// joins its queue folders with '\', a plain character on Linux: a trailing '/' on the
    /// processed-files root keeps them inside the test's folder.
    /// </summary>
    [Collection("Database")]
    public class FuelImportTests
    {
        /// <summary>
        /// These are field IDs as the layout and validation rows use them. The same numbers come
        /// back as a staged row's ReasonID and an error's ColumnID, which the assertions compare
        /// against.
        /// </summary>
        private const int TransactionNumberField = 1, AssetNumberField = 2, TransactionDateTimeField = 4, QuantityField = 7, UnitCostField = 8;
        /// <summary>
        /// Integration 1 is the one whose settings Settings writes and the one ImportFuelAutomatic
        /// runs.
        /// </summary>
        private const int FuelPumpIDField = 10, FuelSiteIDField = 12, TaxField = 13, DisbursementIDField = 14, FuelImportIntegrationID = 1;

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
            // Every configuration in these tests uses DelimeterID 1 with comma-separated input.
            configuration.DelimeterID = 1;
            int column = 0;
            // After each field is added, its layout row (index column) gets StartValue column + 1.
            // The pre-increment both sets the 1-based file column and advances the index, so these
            // five fields read columns 1 to 5 in array order.
            foreach (var field in new[] { TransactionNumberField, AssetNumberField, TransactionDateTimeField, QuantityField, UnitCostField })
            {
                configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, field, null, StringResources.UnitCost,
                    StringResources.AssetNumber, StringResources.DateTimeCombined);
                configuration.FuelImportLayoutList[column].StartValue = ++column;
            }
            // Index 2 holds TransactionDateTimeField, the third field added. With this format,
            // 202403151000 parses as 15 March 2024 10:00.
            configuration.FuelImportLayoutList[2].FieldFormat = "yyyyMMddHHmm";
            // Save returns a new object, so the result is reassigned and later edits go on that
            // copy rather than on the stale one.
            configuration = configuration.Save();
            // Edited and saved again, twice, from the copy each save gave back.
            for (int edit = 0; edit < 2; edit++)
            {
                configuration.FuelImportConfigurationDesc += "+";
                configuration = configuration.Save();
            }

            var saved = FuelImportConfiguration.Get(configuration.FuelImportConfigurationID);
            Assert.Equal(vendorID, saved.VendorID);
            // Sorting by StartValue makes the check follow file column order rather than storage
            // order.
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
            // T1 is valid. T2 has quantity 500, over the limit, and is rejected. T3's date
            // '2024-03-15' does not fit yyyyMMddHHmm, so it is staged but with an error. This
            // gives one of each counter.
            File.WriteAllLines(file, new[]
            {
                "T1,A100,202403151000,12.5,3.10",
                "T2,A101,202403151100,500,3.10",
                "T3,A102,2024-03-15,10,3.10"
            });

            int rejected = 0, successful = 0, withErrors = 0;
            var guid = Guid.NewGuid();
            // The configuration is looked up by vendor with a null first argument; it finds the
            // one just saved because the vendor is new.
            var importTransaction = new ImportTransaction { Configuration = FuelImportConfigurationInfo.GetInfo(null, vendorID) };
            using (var reader = new StreamReader(file))
                importTransaction.Import(ref rejected, ref successful, ref withErrors, reader, guid, 3, "MAIN", ".csv");
            Directory.Delete(folder, true);

            Assert.Equal(new[] { 1, 1, 1 }, new[] { rejected, successful, withErrors });
            var staged = TempFuelTransactionInfoList.GetInfoList(false, guid);
            // T2 is absent from the non-rejected rows. T3 is staged despite its bad date, which is
            // why its ReasonID is checked next.
            Assert.Equal(new[] { "A100", "A102" }, staged.Select(row => row.AssetID));
            // The staged date is kept as text in the form yyyy-MM-dd HH:mm:ss after being parsed
            // with the layout's format.
            Assert.Equal("2024-03-15 10:00:00", staged[0].TransactionDate);
            // Here the reason ID is the date field's ID (4), the field that failed to parse.
            Assert.Equal(TransactionDateTimeField, staged[1].ReasonID);

            // GetInfoList(true, guid) returns the rejected rows and GetInfoList(false, guid) the
            // others, so Single asserts that T2 was the only rejection.
            var rejectedRow = TempFuelTransactionInfoList.GetInfoList(true, guid).Single();
            Assert.Equal("500", rejectedRow.Qty);
            Assert.Equal(QuantityField, rejectedRow.ReasonID);
            // The rejected row's error list names the quantity column, the field the over-100
            // validation refused.
            Assert.Equal(QuantityField, TempFuelTransactionErrorsInfoList.GetInfoListByTransactionID(rejectedRow.TransactionID).Single().ColumnID);
        }

        [Fact]
        public void LeadingZeroTransformationOfALayoutFieldReshapesTheImportedValue()
        {
            var configuration = FuelImportConfiguration.NewFuelImportConfiguration();
            configuration.FuelImportConfigurationDesc = "Import " + TestData.Code(6);
            configuration.VendorID = VendorTests.NewVendor().VendorID;
            configuration.DelimeterID = 1;
            int column = 0;
            foreach (var field in new[] { TransactionNumberField, AssetNumberField })
            {
                configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, field, null, StringResources.UnitCost,
                    StringResources.AssetNumber, StringResources.DateTimeCombined);
                configuration.FuelImportLayoutList[column].StartValue = ++column;
            }
            configuration = configuration.Save();

            // Asset numbers are padded with zeros to six characters.
            var transformation = FuelImportLayoutTransformation.NewFuelImportLayoutTransformation();
            // The transformation is attached to the asset-number layout, found by FieldID after
            // the save has assigned layout IDs.
            transformation.FuelImportLayoutID = configuration.FuelImportLayoutList.Single(layout => layout.FieldID == AssetNumberField).FuelImportLayoutID;
            var leadingZero = FuelImportLeadingZeroTransformation.NewFuelImportLeadingZeroTransformation();
            // TargetLengthZeros with Value 6 pads to six characters, so '42' becomes '000042'.
            leadingZero.Behavior = LeadingZeroTransformationBehavior.TargetLengthZeros;
            leadingZero.Value = 6;
            FuelImportLayoutTransformation.SaveLeadingZeroTransformation(transformation, leadingZero);
            var saved = FuelImportLayoutTransformationInfoList.GetInfoListByConfigurationID(configuration.FuelImportConfigurationID).Single();
            Assert.Equal(6, saved.FuelImportLeadingZeroTransformationInfo.Value);

            int rejected = 0, successful = 0, withErrors = 0;
            var guid = Guid.NewGuid();
            var importTransaction = new ImportTransaction { Configuration = FuelImportConfigurationInfo.GetInfo(configuration.FuelImportConfigurationID) };
            // The single in-memory line "T1,42" puts the transaction number in column 1 and the
            // asset number in column 2.
            using (var reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes("T1,42"))))
                importTransaction.Import(ref rejected, ref successful, ref withErrors, reader, guid, 1, string.Empty, ".csv");
            Assert.Equal("000042", TempFuelTransactionInfoList.GetInfoList(false, guid).Single().AssetID);
        }

        /// <summary>
        /// A configuration for the pump's vendor reading number, asset, date, quantity, unit cost,
        /// pump, site, tax and disbursement in that order; a quantity over 100 is refused.
        /// </summary>
        internal static FuelImportConfigurationInfo NewConfiguration(VendorFuelSitePump sitePump)
        {
            var configuration = FuelImportConfiguration.NewFuelImportConfiguration();
            configuration.FuelImportConfigurationDesc = "Import " + TestData.Code(6);
            configuration.VendorID = sitePump.VendorID;
            configuration.DelimeterID = 1;
            int column = 0;
            // Nine fields in columns 1 to 9, the same order in which Line writes its values.
            foreach (var field in new[] { TransactionNumberField, AssetNumberField, TransactionDateTimeField, QuantityField, UnitCostField, FuelPumpIDField, FuelSiteIDField, TaxField, DisbursementIDField })
            {
                configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, field, null, StringResources.UnitCost,
                    StringResources.AssetNumber, StringResources.DateTimeCombined);
                configuration.FuelImportLayoutList[column].StartValue = ++column;
            }
            // As above, index 2 is the date field, so Line's 202403151000 reads as 15 March 2024
            // 10:00.
            configuration.FuelImportLayoutList[2].FieldFormat = "yyyyMMddHHmm";
            configuration = configuration.Save();

            var validation = FuelImportValidation.NewFuelImportValidation();
            validation.FuelImportConfigurationID = configuration.FuelImportConfigurationID;
            validation.FieldID = QuantityField;
            validation.FuelImportOperatorID = (int)Operator.GreaterThan;
            validation.FromValue = "100";
            validation.Save();
            // The configuration is fetched again as an info object, which is the type
            // ImportTransaction.Configuration takes.
            return FuelImportConfigurationInfo.GetInfo(configuration.FuelImportConfigurationID);
        }

        /// <summary>A line of the file for the pump: number, asset, 15 March 2024 10:00, quantity, 3.10, no tax, vehicle.</summary>
        internal static string Line(int number, VendorFuelSitePump sitePump, string quantity)
        {
            // For example, Line(1001, pump, "12.5") gives 1001,A1001,202403151000,12.5,3.10,<pump
            // ID>,<site ID>,0,1, where the last two values go to the tax and disbursement columns.
            return string.Join(",", number, "A" + number, "202403151000", quantity, "3.10", sitePump.VendorFuelPumpID, sitePump.VendorFuelSiteID, "0", "1");
        }

        /// <summary>The lines staged by the import transaction as a file of the vendor is.</summary>
        private static Guid Stage(VendorFuelSitePump sitePump, params string[] lines)
        {
            int rejected = 0, successful = 0, withErrors = 0;
            var guid = Guid.NewGuid();
            // Every call builds a new configuration for the pump's vendor, so staging always uses
            // the nine-field layout and the quantity limit of 100.
            var importTransaction = new ImportTransaction { Configuration = NewConfiguration(sitePump) };
            // The lines are joined with '\n' and no trailing newline, and lines.Length is passed
            // as the record count.
            using (var reader = new StreamReader(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(string.Join("\n", lines)))))
                importTransaction.Import(ref rejected, ref successful, ref withErrors, reader, guid, lines.Length, string.Empty, ".csv");
            return guid;
        }

        /// <summary>A saved asset burning unleaded (TLFuel 1), first fuel of its cost history.</summary>
        private static int NewFueledAsset()
        {
            var fuel = Business.Asset.AssetFuel.NewAssetFuel();
            fuel.AssetID = TestData.NewAsset().AssetID;
            fuel.FuelID = 1;
            fuel.HistoryQtyReference = 1;
            return fuel.Save().AssetID;
        }

        /// <summary>Posts the staged row for the asset as the fuel screen does; the posted transaction's ID.</summary>
        private static int Post(int transactionID, int assetID)
        {
            // AddFuelTransaction on the staged row fills in and saves the given posting. Single
            // then requires exactly one posted transaction for the asset, which holds while the
            // asset is new.
            var posting = FuelTransaction.NewFuelTransaction();
            posting.AssetID = assetID;
            posting.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(assetID);
            TempFuelTransaction.Get(transactionID).AddFuelTransaction(posting);
            return FuelTransactionInfoList.GetInfoList(assetID).Single().TransactionID;
        }

        /// <summary>Sets the fuel import integration's settings (by key name) as its settings page does.</summary>
        internal static void Settings(params string[] keysAndValues)
        {
            // The mappings are read once. Each key name must match exactly one mapping, or Single
            // throws. Arguments are taken in pairs, so an odd count throws
            // IndexOutOfRangeException at the last key.
            var mappings = ApplicationSettingsFieldMappingInfoList.GetInfoList(FuelImportIntegrationID);
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                // A new mapping object carrying an existing mapping's ID is saved for each pair;
                // the test relies on this Save storing the value for that mapping.
                var setting = ApplicationSettingsFieldMapping.NewApplicationSettingsFieldMapping();
                setting.ApplicationSettingsFieldMappingID = mappings.Single(m => m.KeyName == keysAndValues[i]).ApplicationSettingsFieldMappingID;
                setting.Value = keysAndValues[i + 1];
                setting.Save();
            }
        }

        [Fact]
        public void FileInANetworkFolderIsImportedAutomaticallyAndPosted()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            NewConfiguration(sitePump);
            int assetID = NewFueledAsset();
            // The source folder sits inside root, so the single recursive delete in finally
            // removes both.
            string root = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8)), source = Path.Combine(root, "in");
            string prefix = "FUEL" + TestData.Code(6), file = Path.Combine(source, prefix + ".csv");
            Directory.CreateDirectory(source);
            File.WriteAllLines(file, new[] { Line(1001, sitePump, "12.5"), Line(1002, sitePump, "500") });
            // With the NetworkPath location the run reads from CFI_Processing_File_Path. The
            // trailing '/' on the processed root keeps the backslash-named processed copies inside
            // root.
            Settings("CFIFileEvent", ((int)CFI_FileLocation.NetworkPath).ToString(), "CFIDays", prefix, "VendorID", sitePump.VendorID.ToString(),
                "CFI_Processing_File_Path", source, "Processed_File_Path", root + "/", "VendorInterval", string.Empty);

            try
            {
                Assert.Equal(StringResources.CFIProcessCompletedSuccessfully, FuelImportList.NewFuelImportList().ImportFuelAutomatic(FuelImportIntegrationID));

                // The source is taken away and kept among the processed files; the run's rows are staged.
                Assert.False(File.Exists(file));
                Assert.Single(Directory.GetFiles(root), f => Path.GetFileName(f).StartsWith(@"Processed\" + sitePump.VendorID + @"\1\" + prefix));
                var run = Guid.Parse(TestData.Scalar("SELECT Guid FROM inventory.AsyncFuelImport WHERE VendorID = @p_0 AND IsComplete = 1 AND TotalRecord = 2", sitePump.VendorID).ToString());
                Assert.Equal("500", TempFuelTransactionInfoList.GetInfoList(true, run).Single().Qty);

                var fueling = FuelTransaction.Get(Post(TempFuelTransactionInfoList.GetInfoList(false, run).Single().TransactionID, assetID));
                Assert.Equal(new object[] { 1001, new DateTime(2024, 3, 15, 10, 0, 0), 12.5m, 3.10m, sitePump.VendorFuelSitePumpID, 1 },
                    new object[] { fueling.TransactionNumber, fueling.TransactionDate, fueling.Qty, fueling.CalculatedUnitCost, fueling.VendorFuelSitePumpID, fueling.FuelID });
                // Posting removes the row from staging.
                Assert.Empty(TempFuelTransactionInfoList.GetInfoList(false, run));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void RejectedRowIsRepairedAndPosted()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            int assetID = NewFueledAsset();
            // Quantity 500 is over the limit, so the single row is staged as rejected.
            var guid = Stage(sitePump, Line(2001, sitePump, "500"));

            int transactionID = TempFuelTransactionInfoList.GetInfoList(true, guid).Single().TransactionID;

            // The fuel screen posts the row with the value the user put right.
            var posting = FuelTransaction.NewFuelTransaction();
            posting.AssetID = assetID;
            posting.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(assetID);
            var repair = TempFuelTransaction.Get(transactionID);
            // A quantity of 50 is set before posting. After the posting, both the rejected row and
            // its error rows must be gone.
            repair.Qty = "50";
            repair.AddFuelTransaction(posting);

            Assert.Equal(50m, FuelTransaction.Get(FuelTransactionInfoList.GetInfoList(assetID).Single().TransactionID).Qty);
            Assert.Empty(TempFuelTransactionInfoList.GetInfoList(true, guid));
            Assert.Empty(TempFuelTransactionErrorsInfoList.GetInfoListByTransactionID(transactionID));
        }

        [Fact]
        public void RejectedRowIsFetchedWithItsErrors()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            var guid = Stage(sitePump, Line(5001, sitePump, "500"));
            int transactionID = TempFuelTransactionInfoList.GetInfoList(true, guid).Single().TransactionID;

            // Passing true fetches the row together with its error list.
            var rejected = TempFuelTransactionInfo.GetInfo(transactionID, true);
            Assert.Equal("500", rejected.Qty);
            Assert.Equal(QuantityField, rejected.TempFuelTransactionErrorsInfoList.Single().ColumnID);
        }

        [Fact]
        public void EditedStagedRowKeepsItsIntegration()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            var guid = Stage(sitePump, Line(4001, sitePump, "50"));
            int transactionID = TempFuelTransactionInfoList.GetInfoList(false, guid).Single().TransactionID;
            var staged = TempFuelTransaction.Get(transactionID);
            // The IntegrationID is set and saved first, so the later edit can be checked for
            // keeping it.
            staged.IntegrationID = FuelImportIntegrationID;
            staged.Save();

            // Fetched again and edited, the row keeps the integration it was staged for.
            var edited = TempFuelTransaction.Get(transactionID);
            edited.Qty = "60";
            edited.Save();
            Assert.Equal(FuelImportIntegrationID, TempFuelTransaction.Get(transactionID).IntegrationID);
        }

        [Fact]
        public void ValidationIsChangedAgainAfterItsInsert()
        {
            var configuration = NewConfiguration(VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8)));
            var validation = FuelImportValidation.NewFuelImportValidation();
            validation.FuelImportConfigurationID = configuration.FuelImportConfigurationID;
            validation.FieldID = UnitCostField;
            validation.FuelImportOperatorID = (int)Operator.GreaterThan;
            validation.FromValue = "10";
            // Save returns the inserted copy, and the second change is saved from that copy, so it
            // must update the inserted row.
            validation = validation.Save();

            validation.FromValue = "20";
            validation = validation.Save();
            Assert.Equal("20", FuelImportValidation.Get(validation.FuelImportValidationID).FromValue);
        }

        [Fact]
        public void RowPostedAgainFromAnEarlierCopyIsNotPostedTwice()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            int assetID = NewFueledAsset(), otherAssetID = NewFueledAsset();
            var guid = Stage(sitePump, Line(6001, sitePump, "50"));
            int transactionID = TempFuelTransactionInfoList.GetInfoList(false, guid).Single().TransactionID;

            // Two screens open the staged row; the second posts it, to another asset, after the
            // first has: the row is gone, so nothing of the second posting is kept.
            var second = TempFuelTransaction.Get(transactionID);
            // This posting removes the staged row; second still holds the state it was fetched
            // with.
            Post(transactionID, assetID);
            var posting = FuelTransaction.NewFuelTransaction();
            posting.AssetID = otherAssetID;
            posting.DepartmentID = TLDepartmentInfo.GetAssetDepartmentID(otherAssetID);
            // The data portal throws because the staged row no longer exists, and no transaction
            // is left on the other asset.
            Assert.Throws<Csla.DataPortalException>(() => second.AddFuelTransaction(posting));
            Assert.Empty(FuelTransactionInfoList.GetInfoList(otherAssetID));
        }

        [Theory]
        [InlineData("", false, typeof(FormatException))]
        [InlineData("50", true, typeof(Csla.DataPortalException))]
        public void RowThatCannotBePostedStaysStaged(string quantity, bool otherVendorsPump, Type refusal)
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            var pump = otherVendorsPump ? VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8)) : sitePump;
            int assetID = NewFueledAsset();
            // The row is staged under sitePump's vendor configuration, but the line carries pump's
            // IDs, which in the second case belong to another vendor.
            var guid = Stage(sitePump, Line(3001, pump, quantity));
            int transactionID = TempFuelTransactionInfoList.GetInfoList(false, guid).Single().TransactionID;

            Assert.Throws(refusal, () => Post(transactionID, assetID));
            Assert.Empty(FuelTransactionInfoList.GetInfoList(assetID));
            Assert.Equal(quantity, TempFuelTransaction.Get(transactionID).Qty);
        }

        [Theory]
        [InlineData(false, "FuelVendorObsoleteMessageForScheduler")]
        [InlineData(true, "Err_Network_Connection_Failed")]
        public void AutomaticRunThatCannotReadItsFilesFails(bool configuredWithoutFolder, string message)
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            if (configuredWithoutFolder)
                NewConfiguration(sitePump);
            string root = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8)), source = Path.Combine(root, "in");
            string prefix = "FUEL" + TestData.Code(6);
            Directory.CreateDirectory(configuredWithoutFolder ? root : source);
            if (!configuredWithoutFolder)
                File.WriteAllLines(Path.Combine(source, prefix + ".csv"), new[] { Line(4001, sitePump, "12.5") });
            Settings("CFIFileEvent", ((int)CFI_FileLocation.NetworkPath).ToString(), "CFIDays", prefix, "VendorID", sitePump.VendorID.ToString(),
                "CFI_Processing_File_Path", source, "Processed_File_Path", root + "/", "VendorInterval", string.Empty);

            try
            {
                Assert.Equal((string)typeof(StringResources).GetProperty(message).GetValue(null),
                    FuelImportList.NewFuelImportList().ImportFuelAutomatic(FuelImportIntegrationID));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }

        [Fact]
        public void LayoutIsChangedAndRemovedAgainAfterItsSave()
        {
            var configuration = FuelImportConfiguration.NewFuelImportConfiguration();
            configuration.FuelImportConfigurationDesc = "Import " + TestData.Code(6);
            configuration.VendorID = VendorTests.NewVendor().VendorID;
            configuration.DelimeterID = 1;
            configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, TransactionNumberField, null, null, null, null);
            configuration.FuelImportLayoutList.AddFuelImportLayoutItem(0, AssetNumberField, null, null, null, null);
            configuration.FuelImportLayoutList[1].StartValue = 1;
            configuration = configuration.Save();

            // One layout given another field and saved twice from the same object.
            var layout = FuelImportLayout.Get(configuration.FuelImportLayoutList[0].FuelImportLayoutID);
            layout.FieldID = QuantityField;
            layout = layout.Save();
            layout.FieldFormat = "B";
            layout.Save();

            // The other removed from the configuration that inserted it.
            configuration.FuelImportLayoutList.RemoveFuelImportLayoutItem(configuration.FuelImportLayoutList[1].FuelImportLayoutID);
            configuration.Save();
            var kept = Assert.Single(FuelImportConfiguration.Get(configuration.FuelImportConfigurationID).FuelImportLayoutList);
            Assert.Equal(new object[] { QuantityField, "B" }, new object[] { kept.FieldID, kept.FieldFormat });
        }

        [Fact]
        public void LayoutSavedAloneIsKeptByTheSaveOfItsLoadedConfiguration()
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            // The configuration is loaded before its first layout is edited and saved separately.
            var configuration = FuelImportConfiguration.Get(NewConfiguration(sitePump).FuelImportConfigurationID);
            var layout = FuelImportLayout.Get(configuration.FuelImportLayoutList[0].FuelImportLayoutID);
            layout.FieldFormat = "B";
            layout.Save();

            // The configuration, loaded before, saved with another description leaves its layouts as stored.
            configuration.FuelImportConfigurationDesc += "+";
            configuration.Save();
            Assert.Equal("B", FuelImportLayout.Get(layout.FuelImportLayoutID).FieldFormat);
        }

        [Fact]
        public void RecordValidationMovedOrResizedIsSavedAndADuplicateIsRefused()
        {
            var configuration = NewConfiguration(VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8)));
            var rule = FuelImportRecordValidation.NewFuelImportRecordValidation();
            rule.FuelImportConfigurationID = configuration.FuelImportConfigurationID;
            rule.FuelImportOperatorID = (int)Operator.EqualTo;
            rule.Value = "X";
            rule.StartingPosition = 1;
            rule.Length = 2;
            rule = rule.Save();

            // The rule is moved and then resized in two saves, each from the copy the previous
            // save returned, and both changes must be stored.
            rule.StartingPosition = 3;
            rule = rule.Save();
            rule.Length = 4;
            rule = rule.Save();
            var saved = FuelImportRecordValidation.Get(rule.FuelImportRecordValidationID);
            Assert.Equal(new[] { 3, 4 }, new[] { saved.StartingPosition, saved.Length });

            // A rule with the same configuration, operator and value is refused as a duplicate
            // with the EntityExist message, even at another starting position.
            var duplicate = FuelImportRecordValidation.NewFuelImportRecordValidation();
            duplicate.FuelImportConfigurationID = configuration.FuelImportConfigurationID;
            duplicate.FuelImportOperatorID = (int)Operator.EqualTo;
            duplicate.Value = "X";
            duplicate.StartingPosition = 5;
            var ex = Assert.Throws<Csla.DataPortalException>(() => duplicate.Save());
            Assert.Equal(StringResources.EntityExist, ex.BusinessException.Message);
        }

        [Fact]
        public void FieldPlacedTwiceInALayoutIsRefused()
        {
            var layouts = FuelImportConfiguration.NewFuelImportConfiguration().FuelImportLayoutList;
            layouts.AddFuelImportLayoutItem(0, QuantityField, "Quantity", null, null, null);

            // The list refuses a second layout for the same field when it is added, before any
            // save, and throws a plain Exception.
            var ex = Assert.Throws<Exception>(() => layouts.AddFuelImportLayoutItem(0, QuantityField, "Quantity", null, null, null));
            Assert.Equal(string.Format(StringResources.EntityExist, "FuelImportLayout"), ex.Message);
        }

        [Fact]
        public void ImportRunWhoseWorkFailsIsNotReportedSuccessful()
        {
            // The task is run on its own: the work handler throws, and the completed handler
            // signals the event.
            var task = new FASTER.Application.Utility.AsyncTaskItem<int>();
            var failure = new InvalidOperationException("Import failed");
            var completed = new System.Threading.ManualResetEventSlim();
            task.ProcessWorkItem += args => { throw failure; };
            task.ProcessWorkCompleted += ex => completed.Set();
            task.RunTask();

            // The test waits up to 30 seconds for completion. The task must then report failure
            // and hold the very exception that was thrown.
            Assert.True(completed.Wait(TimeSpan.FromSeconds(30)));
            Assert.False(task.IsImportedSuccessFully);
            Assert.Same(failure, task.ExceptionOccured);
        }
    }
}
