// 런타임 설치 파일 대역 (stand-in): windowsdesktop-runtime-8.0.6-win-x86.exe 대신,
// 작업 폴더를 드라이브로 보고 그 C:/ 아래에 런타임 폴더와 Package Cache 항목을 만든다.
using System.IO;

namespace DotNetInstaller
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Directory.CreateDirectory(Path.Combine("C:", "Program Files (x86)", "dotnet", "shared", "Microsoft.WindowsDesktop.App", "8.0.6"));
            string cache = Path.Combine("C:", "ProgramData", "Package Cache", "{windowsdesktop-runtime-8.0.6}");
            Directory.CreateDirectory(cache);
            File.WriteAllText(Path.Combine(cache, "windowsdesktop-runtime-8.0.6-win-x86.exe"), "");
            return 0;
        }
    }
}
