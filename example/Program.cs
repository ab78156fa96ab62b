/*
 * Prints machine details and .NET 8 status, then writes a LastRun string under the Test registry
 * path and reads it back.
 */
using System;
using Services;
using ServicesInfos;

namespace Example
{
    public static class Program
    {
        // 라이브러리를 호출하는 쪽처럼 각 값을 출력한다. 인자로 URL 을 주면 그 JSON 응답도 읽는다
        public static void Main(string[] args)
        {
            Console.WriteLine("MAC: " + EnvironmentService.GetMacAddress());
            Console.WriteLine("OS: " + EnvironmentService.GetOSVersion());
            Console.WriteLine("OS (WMI): " + EnvironmentService.GetOSVersionFromEnvironment().DetailInfo);
            Console.WriteLine(".NET 8 installed: " + EnvironmentService.IsInstallDotNet());

            // The "s" format is a sortable local time with no zone offset.
            RegistryService.SetRegistry("LastRun", DateTime.Now.ToString("s"), RegistryService.PathType.Test);
            Console.WriteLine("Registry: " + RegistryService.GetRegistry<string>("LastRun", RegistryService.PathType.Test));

            if (args.Length > 0)
            {
                // .Result blocks until the response arrives, and a failed request surfaces as an
                // AggregateException around the original error.
                var json = TinyJson.DeserializeToDictionary(HttpService.GetAsync(args[0]).Result);
                foreach (var pair in json)
                {
                    Console.WriteLine(pair.Key + ": " + pair.Value);
                }
            }
        }
    }
}
