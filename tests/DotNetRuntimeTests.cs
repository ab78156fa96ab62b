/*
 * Checks .NET 8 desktop runtime detection and installation with C: paths resolved inside a
 * temporary StandInDrive. The detection tests add folders and files one at a time and expect true
 * only once every piece exists and only for the 8.0.6 runtime. The install tests serve bytes from
 * a LocalServer and check the returned message and state.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Services.Tests
{
    public class DotNetRuntimeTests
    {
        private const string DesktopApp = "Microsoft.WindowsDesktop.App";
        private const string CacheEntry = "windowsdesktop-runtime-8.0.6-win-x86.exe";

        [Fact]
        public void IsInstallDotNet_NeedsAn8FolderAndItsPackageCacheEntry()
        {
            using (var drive = new StandInDrive())
            {
                Assert.False(EnvironmentService.IsInstallDotNet());
                drive.AddRuntime(DesktopApp, "8.0.6");
                Assert.False(EnvironmentService.IsInstallDotNet());
                // This subfolder is named differently from the one DotNetInstaller writes, and
                // both are expected to count, so only the file name under Package Cache matters.
                drive.AddPackageCacheEntry(CacheEntry);
                Assert.True(EnvironmentService.IsInstallDotNet());
            }
            using (var drive = new StandInDrive())
            {
                // The same cache file with a 6.0.30 runtime must still give false, so the runtime
                // folder's version decides.
                drive.AddRuntime(DesktopApp, "6.0.30");
                drive.AddPackageCacheEntry(CacheEntry);
                Assert.False(EnvironmentService.IsInstallDotNet());
            }
        }

        [Fact]
        public void IsInstallDotNetFromCLI_ListsRuntimesWithDotNetExe()
        {
            using (var drive = new StandInDrive())
            {
                drive.AddRuntime(DesktopApp, "8.0.6");
                // Without dotnet.exe on the drive, the CLI check is expected to fail even though
                // the runtime folder exists.
                Assert.False(EnvironmentService.IsInstallDotNetFromCLI());
                drive.AddDotNetExe();
                Assert.True(EnvironmentService.IsInstallDotNetFromCLI());
            }
            using (var drive = new StandInDrive())
            {
                drive.AddRuntime(DesktopApp, "6.0.30");
                drive.AddDotNetExe();
                Assert.False(EnvironmentService.IsInstallDotNetFromCLI());
            }
        }

        [Fact]
        public async Task InstallDotNet8Async_DownloadsAndRunsTheInstaller()
        {
            // The served bytes are the DotNetInstaller program; run with the drive's Root as its
            // working folder, it creates the 8.0.6 runtime folder and the cache file that the
            // final IsInstallDotNet check expects.
            byte[] installer = File.ReadAllBytes(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "DotNetInstaller.exe"));
            using (var drive = new StandInDrive())
            using (var server = new LocalServer(200, installer))
            {
                // Mono 는 셸 실행에서 드라이브 글자를 떼고 /Temp 아래 설치 파일을 돌린다
                Assert.Equal(0, StandInDrive.symlink(Path.Combine(drive.Root, "C:/Temp"), "/Temp"));
                try
                {
                    var result = await EnvironmentService.InstallDotNet8Async(server.Url);

                    Assert.Equal("Install Success", result.Message);
                    Assert.True(result.State);
                    Assert.True(EnvironmentService.IsInstallDotNet());
                }
                finally
                {
                    // File.Delete removes the /Temp link itself, not the folder it points to, and
                    // sits in finally so no link outlives the test.
                    File.Delete("/Temp");
                }
            }
        }

        [Fact]
        public async Task InstallDotNet8Async_FailedDownloadIsReported()
        {
            using (var drive = new StandInDrive())
            using (var server = new LocalServer(404, ""))
            {
                // A 404 download is expected back as a failed result, not an exception.
                var result = await EnvironmentService.InstallDotNet8Async(server.Url);

                Assert.False(result.State);
                Assert.StartsWith("Install Failed On Exception", result.Message);
            }
        }
    }
}
