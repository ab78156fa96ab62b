/*
 * Lets code that uses Windows C: paths run on Unix. The constructor makes Root the working
 * directory and links the literal names into it. The Add methods create what each test needs under
 * Root, and Dispose undoes all of it.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Services.Tests
{
    // 이 기계에 없는 C: 드라이브 대역: 임시 작업 폴더 아래 C:/ 의 실제 폴더들과,
    // 코드가 보는 글자 그대로의 이름(역슬래시 포함)마다 그 폴더로 가는 링크
    public sealed class StandInDrive : IDisposable
    {
        private const string DotNet = "C:/Program Files (x86)/dotnet";
        private const string PackageCache = "C:/ProgramData/Package Cache";
        /// <summary>
        /// On Unix a backslash is an ordinary file-name character, so each entry is a single file
        /// name in the working directory.
        /// </summary>
        private static readonly string[] Links =
        {
            @"C:\Program Files (x86)\dotnet\shared\Microsoft.WindowsDesktop.App",
            @"C:\Program Files (x86)\dotnet\dotnet.exe",
            @"C:\ProgramData\Package Cache",
        };
        /// <summary>
        /// Read when the object is built, before the constructor changes the working directory.
        /// </summary>
        private readonly string previous = Directory.GetCurrentDirectory();

        public string Root { get; } = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        [DllImport("libc", SetLastError = true)]
        public static extern int symlink(string target, string link);

        public StandInDrive()
        {
            Directory.CreateDirectory(Root);
            Directory.SetCurrentDirectory(Root);
            foreach (string link in Links)
            {
                // The targets are relative, so each link resolves inside Root and may dangle until
                // an Add method creates its target.
                symlink(link.Replace('\\', '/'), link);
            }
        }

        public void AddRuntime(string name, string version)
        {
            // C:/... is not rooted on Unix, so Path.Combine keeps it under Root, for example
            // Root/C:/Program Files (x86)/dotnet/shared/Microsoft.WindowsDesktop.App/8.0.6.
            Directory.CreateDirectory(Path.Combine(Root, DotNet, "shared", name, version));
        }

        public void AddPackageCacheEntry(string fileName)
        {
            string folder = Path.Combine(Root, PackageCache, "{entry}");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, fileName), "");
        }

        // stubs/ 의 dotnet.exe 대역을 드라이브에 둔다
        public void AddDotNetExe()
        {
            Directory.CreateDirectory(Path.Combine(Root, DotNet));
            // File.Copy does not overwrite, so a second call on the same drive throws.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "dotnet.exe"), Path.Combine(Root, DotNet, "dotnet.exe"));
        }

        public void Dispose()
        {
            // Mono 의 Directory.Delete 는 폴더 링크를 따라가므로 링크부터 지운다
            foreach (string link in Links)
            {
                File.Delete(link);
            }
            // The old working directory is restored before Root is deleted, so no later test is
            // left inside a removed folder.
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Root, true);
        }
    }
}
