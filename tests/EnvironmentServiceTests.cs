/*
 * Tests MAC and OS detection. The OS tests write values under the LocalMachine CurrentVersion key,
 * which the WMI searcher also reads, and the MAC test compares against the Linux interface list.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;

namespace Services.Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so the key is cleared
    /// between tests.
    /// </summary>
    public class EnvironmentServiceTests : IDisposable
    {
        private const string CurrentVersionKey = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        private static void SetCurrentVersion(string name, object value)
        {
            // CreateSubKey opens or creates the key, and SetValue picks the kind from the object:
            // an int becomes a DWORD and a string a string value.
            using (var key = Registry.LocalMachine.CreateSubKey(CurrentVersionKey))
            {
                key.SetValue(name, value);
            }
        }

        public void Dispose()
        {
            // false keeps this from throwing after a test that wrote nothing, such as the MAC
            // test.
            Registry.LocalMachine.DeleteSubKeyTree(CurrentVersionKey, false);
        }

        [Fact]
        public void GetMacAddress_IsAnUpInterfaceThatIsNotLoopback()
        {
            // Each interface folder except lo whose operstate is up gives its address, with colons
            // removed and letters uppercased.
            var upAddresses = Directory.GetDirectories("/sys/class/net")
                .Where(nic => Path.GetFileName(nic) != "lo" && File.ReadAllText(Path.Combine(nic, "operstate")).Trim() == "up")
                .Select(nic => File.ReadAllText(Path.Combine(nic, "address")).Trim().Replace(":", "").ToUpperInvariant())
                .ToList();

            string mac = EnvironmentService.GetMacAddress();

            if (upAddresses.Count == 0)
                Assert.Equal("", mac);
            else
                Assert.Contains(mac, upAddresses);
        }

        /// <summary>
        /// A build of 22631 is expected to give 11 even when ProductName says Windows 10, so the
        /// build number outweighs the name.
        /// </summary>
        [Theory]
        [InlineData("Windows 11 Pro", "22631", "11")]
        [InlineData("Windows 10 Pro", "22631", "11")]
        [InlineData("Windows 10 Pro", "19045", "10")]
        [InlineData("Windows 8.1 Pro", "9600", "8.1")]
        [InlineData("Ubuntu 22.04", "0", "Unknown")]
        public void GetOSVersion_FromProductName(string productName, string buildNumber, string expected)
        {
            SetCurrentVersion("ProductName", productName);
            SetCurrentVersion("CurrentBuildNumber", buildNumber);

            Assert.Equal(expected, EnvironmentService.GetOSVersion());
        }

        [Fact]
        public void GetOSVersionFromEnvironment_Windows11()
        {
            SetCurrentVersion("ProductName", "Windows 11 Pro");
            // The searcher joins major, minor and build (10, 0, 22631) into 10.0.22631, while
            // OsVersion is expected to read 11.
            SetCurrentVersion("CurrentMajorVersionNumber", 10);
            SetCurrentVersion("CurrentMinorVersionNumber", 0);
            SetCurrentVersion("CurrentBuildNumber", "22631");

            var info = EnvironmentService.GetOSVersionFromEnvironment();

            Assert.Equal("11", info.OsVersion);
            Assert.Equal("10.0.22631", info.OsVersionNumber);
            Assert.True(info.OsSupportedInfo);
            Assert.Contains("Windows 11 Pro", info.DetailInfo);
        }

        [Fact]
        public void GetOSVersionFromEnvironment_Windows7IsNotSupported()
        {
            SetCurrentVersion("ProductName", "Windows 7 Professional");
            // With no CurrentMajorVersionNumber, the searcher takes CurrentVersion instead, so 6.1
            // and 7601 give 6.1.7601.
            SetCurrentVersion("CurrentVersion", "6.1");
            SetCurrentVersion("CurrentBuildNumber", "7601");

            var info = EnvironmentService.GetOSVersionFromEnvironment();

            Assert.Equal("7", info.OsVersion);
            Assert.False(info.OsSupportedInfo);
        }
    }
}
