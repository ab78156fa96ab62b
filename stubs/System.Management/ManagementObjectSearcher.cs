// WMI 대역 (stand-in): Windows 의 WMI 대신 Win32_OperatingSystem 하나만
// 레지스트리의 HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion 값으로 답한다.
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private const string CurrentVersionKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";
        private readonly string query;

        public ManagementObjectSearcher(string query)
        {
            this.query = query;
        }

        public IEnumerable<ManagementObject> Get()
        {
            var result = new List<ManagementObject>();
            // Only a query ending in Win32_OperatingSystem gets an answer here, with just Caption,
            // Version and BuildNumber filled; real WMI runs any query.
            if (!query.TrimEnd().EndsWith("Win32_OperatingSystem", StringComparison.OrdinalIgnoreCase))
                return result;

            var caption = Registry.GetValue(CurrentVersionKey, "ProductName", null);
            if (caption == null)
                return result;

            // Windows 10 부터는 주/부 번호가 따로 있고, 7 과 8 은 CurrentVersion 에만 있다
            var build = Registry.GetValue(CurrentVersionKey, "CurrentBuildNumber", "");
            var major = Registry.GetValue(CurrentVersionKey, "CurrentMajorVersionNumber", null);
            string version = major != null
                ? major + "." + Registry.GetValue(CurrentVersionKey, "CurrentMinorVersionNumber", 0) + "." + build
                : Registry.GetValue(CurrentVersionKey, "CurrentVersion", "") + "." + build;

            var os = new ManagementObject();
            os.Properties["Caption"] = caption;
            os.Properties["Version"] = version;
            os.Properties["BuildNumber"] = build;
            result.Add(os);
            return result;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject
    {
        internal readonly Dictionary<string, object> Properties = new Dictionary<string, object>();

        public object this[string propertyName]
        {
            // A missing property throws KeyNotFoundException here, not ManagementException as in
            // System.Management.
            get { return Properties[propertyName]; }
        }
    }
}
