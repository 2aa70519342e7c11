/*
 * Tests the license, logging and settings helpers against real machine state: the TypeMock\Ipp
 * registry key in both the LocalMachine and CurrentUser hives, the license and timestamp files,
 * and a log folder. License tests first remove the registry key so that an earlier run cannot
 * answer their reads. The logging test sets the license inside fresh AppDomains so that each run
 * picks up the current log switch.
 */
using System;
using System.IO;
using IsolatorPP.Configuration;
using Microsoft.Win32;
using Xunit;

// the registry, the settings files and MockManager are shared: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class ConfigurationTests
    {
        private const string TYPEMOCK_KEY = @"SOFTWARE\TypeMock\Ipp";

        private static void RemoveLicenseFromRegistry()
        {
            // Passing false avoids an exception when the key is absent.
            Registry.LocalMachine.DeleteSubKeyTree(TYPEMOCK_KEY, false);
            Registry.CurrentUser.DeleteSubKeyTree(TYPEMOCK_KEY, false);
        }

        [Fact]
        public void SetLicenseStoresItAndOverwritesIt()
        {
            RemoveLicenseFromRegistry();

            string message = License.SetLicense("Acme", "K1");
            License.SetLicense("Beta", "K2");

            // SetLicense may report either plain success or a message naming the current user, and
            // both are accepted.
            Assert.True(message == "I++ license has been set successfully" || message.Contains(Environment.UserName), message);
            LicenseData license = License.GetLicenseData();
            // The second SetLicense replaced the first one's values.
            Assert.Equal("Beta", license.Company);
            Assert.Equal("K2", license.Key);
        }

        [Fact]
        public void GetLicenseDataReadsTheFileWhenTheRegistryHasNoLicense()
        {
            RemoveLicenseFromRegistry();
            // Writes the license file in Company= and Key= line form, which GetLicenseData must
            // fall back to now that the registry is empty.
            File.WriteAllLines(UserSettings.GetIppLicenseFilePath(), new[] { "Company=Acme", "Key=K1" });

            LicenseData license = License.GetLicenseData();

            Assert.Equal("Acme", license.Company);
            Assert.Equal("K1", license.Key);
        }

        [Fact]
        public void IsLicenseDetailsValidRefusesAnEmptyCompanyOrKey()
        {
            // An empty string and null are both refused.
            Assert.False(License.IsLicenseDetailsValid("", "K1"));
            Assert.False(License.IsLicenseDetailsValid("Acme", null));
            Assert.True(License.IsLicenseDetailsValid("Acme", "K1"));
        }

        [Fact]
        public void LogStateSwitchesTheLog()
        {
            LogState.EnableLog("/tmp/ipp-logs");
            Assert.True(LogState.GetEnabledState());
            Assert.Equal("/tmp/ipp-logs", LogState.GetLogPath());

            LogState.DisableLog();
            Assert.False(LogState.GetEnabledState());
        }

        [Fact]
        public void WriteLogAddsLinesOnlyWhileTheLogIsOn()
        {
            // A fresh folder ensures that the only file found later is the log this test produced.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            LogState.EnableLog(folder);
            try
            {
                SetLicenseInNewAppDomain();
            }
            finally
            {
                LogState.DisableLog();
            }
            string logFile = Directory.GetFiles(folder)[0];
            string log = File.ReadAllText(logFile);
            // The registry write is logged with the key hidden as ***.
            Assert.Contains("WriteLicenseToRegistry: wrinting values Company: Acme Key: *** to key", log);

            // With logging switched off, a new domain reads the disabled state and must leave the
            // log file unchanged.
            SetLicenseInNewAppDomain();
            Assert.Equal(log, File.ReadAllText(logFile));
        }

        // Log reads LogState once, when it is first touched
        private static void SetLicenseInNewAppDomain()
        {
            AppDomain domain = AppDomain.CreateDomain("log", null, AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(() => License.SetLicense("Acme", "K1"));
            AppDomain.Unload(domain);
        }

        [Fact]
        public void WriteTimestampWritesTodayBesideTheLicenseFile()
        {
            string licenseFilePath = UserSettings.GetIppLicenseFilePath();
            Assert.Equal("IppLicense.dat", Path.GetFileName(licenseFilePath));
            // The timestamp file sits in the same folder as the license file.
            string evaluationFilePath = Path.Combine(Path.GetDirectoryName(licenseFilePath), "IppSet.dat");
            // Deleting it first means that only WriteTimestamp's output is read back.
            File.Delete(evaluationFilePath);

            UserSettings.WriteTimestamp();

            // The expected text is today's date as day, month and four-digit year with no
            // separators.
            Assert.Equal(DateTime.Now.ToString("ddMMyyyy"), File.ReadAllText(evaluationFilePath));
        }
    }
}
