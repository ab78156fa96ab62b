/*
 * Probes the local Windows machine. It reads the physical address of the first active non-loopback
 * network adapter, and checks for a .NET 8 desktop runtime in three ways: shared runtime folder
 * names, the installer package cache, and the dotnet host's runtime list. It can also download and
 * run a runtime installer, and it reports the OS version from the registry or from WMI.
 * IsInstallDotNet returns true only when both the shared runtime folder and the package cache
 * agree, because it hands its final answer to IsDotNetRuntimeUninstallPath. All members are static
 * and keep no state between calls. Most failures are caught and logged to Trace or Console instead
 * of being thrown.
 */
#pragma warning disable
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace Services
{
    public static class EnvironmentService
    {
        public static string GetMacAddress()
        {
            // Takes the first interface that is up and is not loopback, in the order the system
            // enumerates them. The address is formatted as hex digits with no separators, e.g.
            // twelve characters for a six-byte address.
            var macAddress = NetworkInterface.GetAllNetworkInterfaces()
                                             .Where(nic => nic.OperationalStatus == OperationalStatus.Up &&
                                                           nic.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                                             .Select(nic => nic.GetPhysicalAddress().ToString())
                                             .FirstOrDefault();

            // When no interface qualifies, FirstOrDefault yields null and the caller gets an empty
            // string instead.
            return macAddress ?? "";
        }

        public static bool IsInstallDotNet()
        {
            try
            {
                // 기본 경로에서 `.NET Core` 설치 폴더 확인
                string dotNetPath = @"C:\Program Files (x86)\dotnet\shared\Microsoft.WindowsDesktop.App";

                // .NET Core 설치 디렉터리가 존재하는지 확인
                if (Directory.Exists(dotNetPath))
                {
                    // 디렉터리 목록에서 "8.0" 문자열이 포함된 항목 찾기
                    string[] dotNetVersions = Directory.GetDirectories(dotNetPath);
                    // Each entry is a full directory path under the fixed runtime folder, so the
                    // substring test below is in practice matched against the version folder's
                    // name, e.g. one ending in 8.0.6.
                    foreach (string version in dotNetVersions)
                    {
                        if (version.Contains("8.0"))
                        {
                            // The folder alone is not enough: the first match hands the final
                            // answer to the package-cache check, and no further folders are
                            // examined even if that check returns false.
                            return IsDotNetRuntimeUninstallPath();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any IO or access exception from the directory listing lands here, and the method
                // falls through to false.
                Trace.WriteLine("Error in IsDotNetCore8Installed: " + ex.Message);
            }

            return false; // .NET Core 8 (또는 "8.0" 버전)이 설치되지 않음
        }

        /// <summary>
        /// Asks the dotnet host directly by running it with --list-runtimes and looking for a
        /// desktop runtime line whose version starts with 8. Unlike IsInstallDotNet, it does not
        /// consult the package cache.
        /// </summary>
        public static bool IsInstallDotNetFromCLI()
        {
            try
            {
                // 전체 경로로 dotnet.exe 지정
                string dotnetPath = @"C:\Program Files (x86)\dotnet\dotnet.exe";

                // 전체 경로로 실행 파일이 있는지 확인
                if (!File.Exists(dotnetPath))
                {
                    Console.WriteLine("dotnet.exe 파일을 찾을 수 없습니다: " + dotnetPath);
                    // Without the host executable at this fixed location there is nothing to run,
                    // so the answer is false and no process is started.
                    return false;
                }

                // .NET Framework에서 .NET Core 프로세스를 시작하기 위한 설정
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = dotnetPath,
                    Arguments = "--list-runtimes", // dotnet --list-runtimes 인수 추가
                    RedirectStandardOutput = true, // 표준 출력 리디렉션 설정
                    RedirectStandardError = true,  // 표준 오류 리디렉션 설정
                    UseShellExecute = false,    // 쉘을 사용하지 않고 실행
                    CreateNoWindow = true       // 창을 생성하지 않고 실행
                };
                using (Process process = new Process { StartInfo = startInfo })
                {
                    process.Start(); // 프로세스 시작
                    // Output is drained before WaitForExit, so the child is not left blocked
                    // writing to a full pipe while the parent waits.
                    string result = process.StandardOutput.ReadToEnd(); // 표준 출력 읽기
                    string error = process.StandardError.ReadToEnd();  // 표준 오류 읽기
                    process.WaitForExit(); // 프로세스 종료 대기

                    // Any text on stderr counts as failure, even if stdout also listed a matching
                    // runtime.
                    if (!string.IsNullOrEmpty(error))
                    {
                        Console.WriteLine("오류 발생: " + error);
                        return false;
                    }

                    // .NET 8.x 런타임이 설치되어 있는지 확인
                    return result.Contains("Microsoft.WindowsDesktop.App 8");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("IsInstallDotNet에서 오류 발생: " + ex.Message);
                // Exceptions, e.g. from Process.Start, also yield false, so false means either not
                // installed or not determinable.
                return false;
            }
        }

        // 설치 여부를 확인하는 메서드
        public static bool IsDotNetRuntimeUninstallPath()
        {
            string packageCachePath = @"C:\ProgramData\Package Cache"; // Package Cache 폴더 경로
            string productName = "windowsdesktop-runtime-8.0"; // 찾고자 하는 제품 이름

            try
            {
                // Package Cache 폴더가 존재하는지 확인
                if (!Directory.Exists(packageCachePath))
                {
                    Trace.WriteLine("Package Cache 폴더를 찾을 수 없습니다.");
                    return false;
                }

                // Package Cache 하위 폴더에서 exe 및 msi 파일 검색
                foreach (string subDirectory in Directory.GetDirectories(packageCachePath))
                {
                    // .exe 및 .msi 파일을 모두 검색
                    var files = Directory.GetFiles(subDirectory, "*.exe", SearchOption.TopDirectoryOnly)
                        .Concat(Directory.GetFiles(subDirectory, "*.msi", SearchOption.TopDirectoryOnly))
                        .ToList();

                    // 파일 경로에 productName이 포함되어 있는지 비교
                    foreach (var file in files)
                    {
                        // The test runs on the full file path, so the product name may appear in
                        // the subfolder name or in the installer's file name. Only the top level
                        // of each cache subfolder is searched.
                        if (file.Contains(productName))
                        {
                            // The first hit ends the whole search. A missing cache folder, no hit,
                            // or an exception all end in false.
                            return true; // 매치되는 파일을 찾음
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Error in IsDotNetRuntimeUninstallPath: " + ex.Message);
            }

            return false; // 매치되는 파일을 찾지 못함
        }

        /// <summary>
        /// Result of InstallDotNet8Async: State is the success flag and Message a readable outcome,
        /// empty until an outcome is set.
        /// </summary>
        public struct ReturnType
        {
            public bool State { get; set; }
            public string Message { get; set; }
        }

        /// <summary>
        /// Downloads a runtime installer to a fixed temp path, runs it with /repair /quiet
        /// /norestart, waits for it, then deletes the file. The source is url, or a built-in
        /// address when url is null or empty. State is true only when the installer exits with code
        /// 0. A nonzero code yields "Install Failed: " plus the code, and any exception yields
        /// "Install Failed On Exception: " plus its message.
        /// </summary>
        public static async Task<ReturnType> InstallDotNet8Async(string url = "")
        {
            ReturnType returnType = new ReturnType();
            returnType.State = true;
            returnType.Message = string.Empty;
            try
            {
                string installerUrl = !string.IsNullOrEmpty(url) ?url : "https://download.visualstudio.microsoft.com/download/pr/fb4a2e70-0c24-42f8-a549-4ea2b6e16831/e7bf08360f9c96ad3a90b0eb2edf96c0/windowsdesktop-runtime-8.0.6-win-x86.exe"; // 최신 .NET 8.x X86 URL
                // Every run writes to this one path, so FileMode.Create below overwrites any file
                // already there.
                string installerPath = @"C:\Temp\dotnet-sdk-8.0.6-win-x86.exe"; // 다운로드 경로

                // 디렉터리 확인 및 생성
                string directory = Path.GetDirectoryName(installerPath);
                if (!Directory.Exists(directory))
                {
                    // CreateDirectory makes every missing level of the path.
                    Directory.CreateDirectory(directory);
                }

                // 설치 파일 다운로드
                using (WebResponse response = await WebRequest.Create(installerUrl).GetResponseAsync())
                using (Stream responseStream = response.GetResponseStream())
                using (FileStream fs = new FileStream(installerPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    // The whole body is copied to disk, and the using blocks close the file,
                    // before the installer is launched from it.
                    await responseStream.CopyToAsync(fs); // 비동기 복사
                }

                // 설치 명령 실행
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = installerPath; // 설치 파일 경로
                startInfo.Arguments = "/repair /quiet /norestart"; // 사용자 상호작용 없이 설치
                startInfo.UseShellExecute = true; // 셸 실행
                startInfo.CreateNoWindow = true; // 창 생성 안 함

                using (Process process = Process.Start(startInfo))
                {
                    // Blocks until the installer exits; ExitCode is only read after that.
                    process.WaitForExit(); // 설치 완료 대기
                    if (process.ExitCode == 0)
                    {
                        returnType.State = true;
                        returnType.Message = "Install Success";
                    }
                    else
                    {
                        returnType.State = false;
                        returnType.Message = "Install Failed: " + process.ExitCode;
                    }
                }

                // 설치 파일 삭제
                if (File.Exists(installerPath))
                {
                    // The installer file is removed only on this normal path. If an exception is
                    // thrown earlier, the catch returns without deleting it.
                    File.Delete(installerPath);
                }
                return returnType;
            }
            catch (Exception ex)
            {
                returnType.State = false;
                returnType.Message = "Install Failed On Exception: "+ex.Message;
                return returnType;
            }
        }

        /// <summary>
        /// Result of GetOSVersionFromEnvironment. DetailInfo holds a small JSON text of the WMI
        /// values or of the error, OsVersion a short label such as "10" or "11", OsVersionNumber
        /// the raw version string, and OsSupportedInfo whether the major version is 10 or higher.
        /// On the error paths only DetailInfo and OsVersion are set, leaving OsSupportedInfo false
        /// and OsVersionNumber null.
        /// </summary>
        public struct OsInfoType
        {
            public string DetailInfo { get; set; }
            public string OsVersion { get; set; }
            public string OsVersionNumber { get; set; }
            public bool OsSupportedInfo { get; set; }
        }

        /// <summary>
        /// Maps the registry ProductName to a short label. "Windows 8.1" is tested before "Windows
        /// 8" because the shorter text is a prefix of the longer. For "Windows 10", the build
        /// number decides: e.g. a CurrentBuildNumber of 22500 gives "11", while 19000 or an
        /// unparsable value gives "10".
        /// </summary>
        public static string GetOSVersion()
        {
            var productName = GetOSVersionProductName();
            if (productName.Contains("Windows 11")) return "11";
            // Windows 11도 ProductName은 "Windows 10"으로 남아 있어 빌드 번호(22000 이상)로 구분
            else if (productName.Contains("Windows 10")) return int.TryParse((string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "CurrentBuildNumber", "0"), out int build) && build >= 22000 ? "11" : "10";
            else if (productName.Contains("Windows 8.1")) return "8.1";
            else if (productName.Contains("Windows 8")) return "8";
            else if (productName.Contains("Windows 7")) return "7";
            else return "Unknown";

        }

        /// <summary>
        /// Queries WMI's Win32_OperatingSystem and returns an OsInfoType built from the first
        /// instance, returning from inside the loop. An exception or an empty result gives
        /// OsVersion "Unknown".
        /// </summary>
        public static OsInfoType GetOSVersionFromEnvironment()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Caption, Version, BuildNumber FROM Win32_OperatingSystem"))
                {
                    foreach (ManagementObject os in searcher.Get())
                    {
                        // A null property value would throw at ToString and be reported through
                        // the catch below.
                        string caption = os["Caption"].ToString();
                        string versionString = os["Version"].ToString();
                        string buildNumberString = os["BuildNumber"].ToString();

                        // Windows 버전 식별
                        string versionDescription = "Unknown";
                        // Starts true, so a version string that is blank or has a non-numeric
                        // first segment stays marked as supported.
                        bool osVersionIsSupported = true;

                        // 버전 확인 (예시: Windows 10 = 10.0, Windows 8.1 = 6.3)
                        if (versionString.StartsWith("6.1"))
                            versionDescription = "7"; // Windows 7
                        else if (versionString.StartsWith("6.2"))
                            versionDescription = "8"; // Windows 8
                        else if (versionString.StartsWith("6.3"))
                            versionDescription = "8.1"; // Windows 8.1
                        else if (versionString.StartsWith("10.0"))
                        {
                            // int.Parse throws on a non-numeric build number, sending control to
                            // the catch with an "Unknown" result.
                            if (int.Parse(buildNumberString) >= 22000)
                                versionDescription = "11"; // Windows 11
                            else
                                versionDescription = "10"; // Windows 10
                        }

                        // 주/부 버전만 비교해서 지원 여부
                        if (!string.IsNullOrWhiteSpace(versionString))
                        {
                            // Example: "10.0.19045" splits into "10", "0" and "19045", and major
                            // 10 gives supported true. "6.3.9600" gives major 6 and false.
                            string[] majorMinorSplit = versionString.Split('.');
                            int majorVersion = 0;
                            if (majorMinorSplit.Length > 0 && int.TryParse(majorMinorSplit[0], out majorVersion))
                            {
                                osVersionIsSupported = (majorVersion >= 10);
                            }
                        }

                        // Built by concatenation, e.g. {"Caption": "...", "Version": "10.0.19045",
                        // "BuildNumber": "19045"}.
                        string detailInfo = "{\"Caption\": \"" + caption + "\", \"Version\": \"" + versionString + "\", \"BuildNumber\": \"" + buildNumberString + "\"}";

                        return new OsInfoType
                        {
                            DetailInfo=detailInfo,
                            OsVersion=versionDescription,
                            OsVersionNumber= versionString,
                            OsSupportedInfo=osVersionIsSupported,
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs to the console and puts the exception message into DetailInfo as an
                // {"Error": ...} object.
                Console.WriteLine("An error occurred: " + ex.Message);
                string errorInfo = "{\"Error\": \"" + ex.Message + "\"}";
                return new OsInfoType
                {
                    DetailInfo = errorInfo,
                    OsVersion = "Unknown",
                };
            }
            
            // Reached only when the query returns no instances.
            string info = "{\"Error\": \"No Operating System Found\"}";

            return new OsInfoType
            {
                DetailInfo = info,
                OsVersion = "Unknown",
            };
        }

        public static string GetOSVersionProductName()
        {
            // Returns "Unknown" when the ProductName value is absent under this key.
            return (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion", "ProductName", "Unknown");
        }
    }
}
