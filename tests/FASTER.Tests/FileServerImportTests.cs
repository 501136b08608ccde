/*
 * Runs the automatic fuel and meter imports against an SFTP and an FTP server on 127.0.0.1. The
 * nested Servers fixture starts these servers once for the whole class by running a bash script,
 * then parses the script's key=value output into the user, password, host-key fingerprint and
 * ports. Each test writes a file into a server's in folder under Servers.Folder, then points the
 * integration's settings at the servers through FuelSettings or MeterSettings. It runs the import
 * and checks the outcome: the file is gone and rows are staged or the meter is updated, or a
 * failure message and a log entry appear. Files and folders a test creates are deleted in finally
 * blocks, so a failed assertion leaves nothing behind.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.Security;
using FASTER.Application.Common;
using FASTER.Business.CFI;
using FASTER.Business.Integration;
using FASTER.Business.TMI;
using FASTER.BusinessInfo.Asset;
using FASTER.BusinessInfo.Fuel;
using FASTER.BusinessInfo.Integration;
using FASTER.MembershipProvider;
using Xunit;

namespace FASTER.Tests
{
    /// <summary>
    /// Fuel and meter imports from file servers: the automatic fuel import (FuelImportList.ImportFuelAutomatic)
    /// of integration 1 over SFTP with a host-key fingerprint (the WinSCP stand-in) and without one
    /// (SSH.NET) and over FTP, and the automatic meter import (MeterImportList.ImportMeterAutomatic)
    /// over FTP: the file put on the server is imported and taken off the server; a wrong password
    /// is logged and imports nothing. The servers (sshd and pyftpdlib on 127.0.0.1, a user made for
    /// the run) are started by fileservers/start and stopped by fileservers/stop.
    /// </summary>
    [Collection("Database")]
    public class FileServerImportTests : IClassFixture<FileServerImportTests.Servers>
    {
        /// <summary>
        /// This integration ID is used three ways: as the key set whose settings
        /// FuelImportTests.Settings writes, as the argument to ImportFuelAutomatic, and as the
        /// filter for the integration log query.
        /// </summary>
        private const int FuelImportIntegrationID = 1;
        /// <summary>
        /// The meter integration is found by this name at run time, so the seeded integration row
        /// must carry exactly this name. Single throws if no row or more than one row matches.
        /// </summary>
        private const string MeterImportIntegration = "Asset Meter Readings Import via XML";
        private readonly Servers _servers;

        /// <summary>
        /// xUnit builds one Servers instance for the class and passes that same instance to every
        /// test, so all tests share one pair of servers and one user.
        /// </summary>
        public FileServerImportTests(Servers servers)
        {
            // Each test signs in as admin again, because the import and settings objects are used
            // under the signed-in principal.
            _servers = servers;
            TestConfiguration.SignInAsAdmin();
        }

        /// <summary>The SFTP and FTP servers of the test run, with their user, password, ports and host key.</summary>
        public sealed class Servers : IDisposable
        {
            /// <summary>
            /// The folder is unique per fixture so that repeated runs do not share server state.
            /// The scripts receive it as their only argument, and the tests put their files under
            /// its sftp/in and ftp/in subfolders.
            /// </summary>
            public readonly string Folder = Path.Combine(Path.GetTempPath(), "fileservers-" + Guid.NewGuid().ToString("N"));
            public readonly string User, Password, Fingerprint, SftpPort, FtpPort;

            public Servers()
            {
                try
                {
                    // The start script's stdout is read as key=value lines. Lines without '=' are
                    // skipped, and each line is split at its first '=' only, so a value may itself
                    // contain '='. A duplicate key makes ToDictionary throw, and a missing key
                    // makes the indexer throw KeyNotFoundException; both are caught below.
                    var settings = Run("start").Split('\n').Where(line => line.Contains("="))
                        .ToDictionary(line => line.Substring(0, line.IndexOf('=')), line => line.Substring(line.IndexOf('=') + 1));
                    User = settings["user"];
                    Password = settings["password"];
                    Fingerprint = settings["fingerprint"];
                    SftpPort = settings["sftp_port"];
                    FtpPort = settings["ftp_port"];
                }
                catch
                {
                    // An object whose constructor throws is never handed out, so nothing else
                    // could stop servers that may already be running. They are stopped here before
                    // the exception is rethrown.
                    Dispose();
                    throw;
                }
            }

            public void Dispose()
            {
                // Runs the stop script with the same folder; like start, it throws if the script
                // exits with a non-zero code.
                Run("stop");
            }

            /// <summary>
            /// CallerFilePath fills in this source file's path at compile time, so the scripts are
            /// found in the fileservers folder beside this file whatever the working directory is.
            /// This only works where the source tree is present at run time.
            /// </summary>
            private string Run(string script, [CallerFilePath] string sourceFile = "")
            {
                var start = new ProcessStartInfo("bash", "\"" + Path.Combine(Path.GetDirectoryName(sourceFile), "fileservers", script) + "\" \"" + Folder + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (var process = Process.Start(start))
                {
                    // Both streams are read to the end before WaitForExit so that the child
                    // process's pipes are drained. On a non-zero exit, the stderr text becomes the
                    // exception message.
                    string output = process.StandardOutput.ReadToEnd(), error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                        throw new InvalidOperationException("fileservers/" + script + ": " + error);
                    return output;
                }
            }
        }

        /// <summary>A password as the program stores it (the membership provider's encrypted form).</summary>
        private static string Encoded(string password)
        {
            // The Encrypted format is chosen explicitly. The provider refuses to unencode a Hashed
            // password and throws ProviderException, so a hashed value could not be turned back
            // into the server password.
            return new ZENNOTIAMembershipProvider(MembershipPasswordFormat.Encrypted).EncodePassword(password);
        }

        /// <summary>
        /// The fuel import's settings for a vendor's files (by prefix), processed under root, fetched from
        /// the server: "sftp" (with the host key's fingerprint or without) or "ftp".
        /// </summary>
        private void FuelSettings(string server, bool fingerprint, string password, int vendorID, string prefix, string root)
        {
            // Both the SFTP keys and the network (FTP) keys are written on every call, and
            // CFIFileEvent selects which set the import reads. An empty fingerprint runs SFTP
            // without one. Processed_File_Path gets a trailing '/' so the processed copies, whose
            // names are joined with '\', land inside root. SFTPServerPath is a local filesystem
            // path, while NetworkPath '/in' is a path on the FTP server.
            FuelImportTests.Settings("CFIFileEvent", ((int)(server == "ftp" ? CFI_FileLocation.FTP : CFI_FileLocation.SFTP)).ToString(),
                "CFIDays", prefix, "VendorID", vendorID.ToString(), "Processed_File_Path", root + "/", "VendorInterval", string.Empty,
                "SFTPSevrverName", "127.0.0.1", "SFTPPortNumber", _servers.SftpPort, "SFTPUserName", _servers.User, "SFTPPassword", Encoded(password),
                "SFTPFingerPrintKey", fingerprint ? _servers.Fingerprint : string.Empty, "SFTPServerPath", Path.Combine(_servers.Folder, "sftp", "in"),
                "NetworkLocation", "127.0.0.1", "NetworkPortNumber", _servers.FtpPort, "NetworkUser", _servers.User, "NetworkPassword", Encoded(password),
                "NetworkPath", "/in");
        }

        /// <summary>The folder on the server a file is put in for the branch.</summary>
        private string ServerFolder(string server)
        {
            // For "sftp" this is exactly SFTPServerPath. For "ftp" it is the local folder the test
            // expects the FTP server to serve as /in.
            return Path.Combine(_servers.Folder, server, "in");
        }

        [Fact]
        public void FuelFilesOfOneRunWithDifferentOutcomesAreAllImportedAndTakenOff()
        {
            // A new vendor and site pump per test keep the staged rows and the AsyncFuelImport
            // lookup apart from other tests' data.
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            FuelImportTests.NewConfiguration(sitePump);
            // The random prefix is written to the CFIDays key, which the import matches against
            // file names. This keeps this run's files apart from anything else in the shared
            // server folder.
            string root = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8)), prefix = "FUEL" + TestData.Code(6);
            string clean = Path.Combine(ServerFolder("sftp"), prefix + "1.csv"), withError = Path.Combine(ServerFolder("sftp"), prefix + "2.csv");
            Directory.CreateDirectory(root);
            File.WriteAllLines(clean, new[] { FuelImportTests.Line(1001, sitePump, "12.5") });
            // The second file has a row of 500, which is over the limit of 100 that
            // NewConfiguration sets. So one file imports cleanly and one has a rejected row, and
            // both must still be taken off the server.
            File.WriteAllLines(withError, new[] { FuelImportTests.Line(1002, sitePump, "10"), FuelImportTests.Line(1003, sitePump, "500") });
            FuelSettings("sftp", true, _servers.Password, sitePump.VendorID, prefix, root);

            try
            {
                Assert.Equal(StringResources.CFIProcessCompletedSuccessfully, FuelImportList.NewFuelImportList().ImportFuelAutomatic(FuelImportIntegrationID));
                Assert.False(File.Exists(clean));
                Assert.False(File.Exists(withError));
            }
            finally
            {
                Directory.Delete(root, true);
                File.Delete(clean);
                File.Delete(withError);
            }
        }

        /// <summary>
        /// The fingerprint only applies to SFTP, so FTP runs once, with false.
        /// </summary>
        [Theory]
        [InlineData("sftp", true)]
        [InlineData("sftp", false)]
        [InlineData("ftp", false)]
        public void FuelFileOnAServerIsImportedAndTakenOff(string server, bool fingerprint)
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            FuelImportTests.NewConfiguration(sitePump);
            string root = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8)), prefix = "FUEL" + TestData.Code(6);
            string file = Path.Combine(ServerFolder(server), prefix + ".csv");
            Directory.CreateDirectory(root);
            // Two rows: 12.5 passes, and 500 is over the limit and rejected. The run therefore has
            // TotalRecord = 2, with one staged row and one rejected row.
            File.WriteAllLines(file, new[] { FuelImportTests.Line(1001, sitePump, "12.5"), FuelImportTests.Line(1002, sitePump, "500") });
            FuelSettings(server, fingerprint, _servers.Password, sitePump.VendorID, prefix, root);

            try
            {
                Assert.Equal(StringResources.CFIProcessCompletedSuccessfully, FuelImportList.NewFuelImportList().ImportFuelAutomatic(FuelImportIntegrationID));

                // Taken off the server and kept among the processed files; one row staged, one rejected.
                Assert.False(File.Exists(file));
                // The processed copy's name contains literal backslashes, e.g.
                // Processed\<vendorID>\1\<prefix>…. On Linux these are plain characters, so the
                // copy shows up as one file directly in root.
                Assert.Single(Directory.GetFiles(root), f => Path.GetFileName(f).StartsWith(@"Processed\" + sitePump.VendorID + @"\1\" + prefix));
                // Only a completed run of this vendor that counted both rows matches. If no such
                // row exists, Scalar's result cannot be parsed and the test fails here.
                var run = Guid.Parse(TestData.Scalar("SELECT Guid FROM inventory.AsyncFuelImport WHERE VendorID = @p_0 AND IsComplete = 1 AND TotalRecord = 2", sitePump.VendorID).ToString());
                Assert.Equal("A1001", TempFuelTransactionInfoList.GetInfoList(false, run).Single().AssetID);
                Assert.Equal("500", TempFuelTransactionInfoList.GetInfoList(true, run).Single().Qty);
            }
            finally
            {
                Directory.Delete(root, true);
                File.Delete(file);
            }
        }

        /// <summary>
        /// The third value is the name of a StringResources property, read by reflection. Both SFTP
        /// cases expect the same message; FTP expects another one.
        /// </summary>
        [Theory]
        [InlineData("sftp", true, "S_FTP_Connection_Failed")]
        [InlineData("sftp", false, "S_FTP_Connection_Failed")]
        [InlineData("ftp", false, "Err_FTP_Connection_Failed")]
        public void FuelImportWithAWrongPasswordIsLoggedAndImportsNothing(string server, bool fingerprint, string message)
        {
            var sitePump = VendorTests.NewSitePump(VendorTests.NewVendor().VendorID, TestData.Code(8));
            FuelImportTests.NewConfiguration(sitePump);
            string root = Path.Combine(Path.GetTempPath(), "fuelimport-" + TestData.Code(8)), prefix = "FUEL" + TestData.Code(6);
            string file = Path.Combine(ServerFolder(server), prefix + ".csv");
            Directory.CreateDirectory(root);
            File.WriteAllLines(file, new[] { FuelImportTests.Line(1001, sitePump, "12.5") });
            // Putting "wrong" in front of the real password makes it wrong for every server.
            FuelSettings(server, fingerprint, "wrong" + _servers.Password, sitePump.VendorID, prefix, root);
            // This is the highest log ID before the run, or 0 when there is none (DefaultIfEmpty).
            // Any entry this run writes has a larger ID, even though earlier tests log to the same
            // integration.
            int lastLog = IntegrationLogInfoList.GetInfoList(FuelImportIntegrationID).Select(l => l.IntegrationLogID).DefaultIfEmpty().Max();

            try
            {
                Assert.Equal((string)typeof(StringResources).GetProperty(message).GetValue(null),
                    FuelImportList.NewFuelImportList().ImportFuelAutomatic(FuelImportIntegrationID));
                // After a failed connection the file stays on the server and no AsyncFuelImport
                // row exists for this vendor.
                Assert.True(File.Exists(file));
                Assert.Null(TestData.Scalar("SELECT Guid FROM inventory.AsyncFuelImport WHERE VendorID = @p_0", sitePump.VendorID));
                Assert.Contains(IntegrationLogInfoList.GetInfoList(FuelImportIntegrationID), l => l.IntegrationLogID > lastLog);
            }
            finally
            {
                Directory.Delete(root, true);
                File.Delete(file);
            }
        }

        [Fact]
        public void MeterFileOnAnFtpServerIsImportedAndTakenOff()
        {
            int integrationID = IntegrationInfoList.GetInfoList().Single(i => i.IntegrationName == MeterImportIntegration).IntegrationID;
            var meter = ImportTests.NewOdometer();
            string folder = Path.Combine(Path.GetTempPath(), "meter-import-" + TestData.Code(8)) + "/", prefix = "MTR" + TestData.Code(6);
            string file = Path.Combine(ServerFolder("ftp"), prefix + ".xml");
            Directory.CreateDirectory(folder);
            // One Meter element names the odometer's asset with a reading of 1500; the assertion
            // below expects ActualReading to become 1500.
            File.WriteAllText(file, "<Meters><Meter><AssetNumber>" + AssetInfo.Get(meter.AssetID).AssetNumber + "</AssetNumber><AssetOrganization>FLT</AssetOrganization>" +
                "<Date>2023-02-01 08:00:00</Date><MeterType>Odometer</MeterType><Reading>1500</Reading></Meter></Meters>");
            // The location value "FTPServer" makes the meter import fetch its file from the FTP
            // server.
            MeterSettings(integrationID, folder, prefix, "FTPServer");

            try
            {
                Assert.Equal(StringResources.ProcessCompletedSuccessfully, MeterImportList.NewMeterImportList().ImportMeterAutomatic(integrationID));
                Assert.Equal(1500, Business.Asset.AssetMeter.Get(meter.MeterID).ActualReading);
                Assert.False(File.Exists(file));
                Assert.Equal("Success", IntegrationInfo.GetInfo(integrationID).IntegrationExecutionStatus);
            }
            finally
            {
                // The integration's settings are database rows that other tests read, so
                // afterwards they are set back to "Mobile" with empty folders and prefix.
                MeterSettings(integrationID, string.Empty, string.Empty, "Mobile");
                Directory.Delete(folder, true);
                File.Delete(file);
            }
        }

        /// <summary>
        /// The meter import's settings by key (db/96_telematics.sql): its archive,
        /// log and processing folders, run as admin by asset number, its file location and prefix, and
        /// the FTP server's.
        /// </summary>
        private void MeterSettings(int integrationID, string folder, string prefix, string location)
        {
            // Only settings present in the loaded list are changed. Each listed key ID gets one
            // value, other keys keep theirs, and the whole list is saved in one call.
            var configuration = IntegrationConfigurationList.GetList(integrationID);
            foreach (var setting in configuration)
            {
                switch (setting.ConfigurationKeyID)
                {
                    // These three keys all receive the same test folder.
                    case 2701: case 2702: case 2709: setting.ConfigurationKeyValue = folder; break;
                    case 2704: setting.ConfigurationKeyValue = "No"; break;
                    case 2705: setting.ConfigurationKeyValue = "admin"; break;
                    case 2706: setting.ConfigurationKeyValue = location; break;
                    case 2708: setting.ConfigurationKeyValue = prefix; break;
                    case 2710: setting.ConfigurationKeyValue = "127.0.0.1"; break;
                    case 2711: setting.ConfigurationKeyValue = _servers.User; break;
                    // Unlike the fuel settings, the meter integration's FTP password is written as
                    // given, not through Encoded.
                    case 2712: setting.ConfigurationKeyValue = _servers.Password; break;
                    case 2713: setting.ConfigurationKeyValue = _servers.FtpPort; break;
                    case 2714: setting.ConfigurationKeyValue = "in"; break;
                }
            }
            configuration.Save();
        }
    }
}
