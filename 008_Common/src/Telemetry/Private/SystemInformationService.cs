/*
 * Gathers the machine details for telemetry from WMI, user32, the registry and the injected
 * firewall wrapper. Most getters send one property of one WMI class through Query and then either
 * join the values with Join or convert the first one. Each source catches only the exceptions it
 * expects and logs a warning. The only shared state is the wrapper, so the getters can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Telvonex.Core.Logging;
using Common.WindowsFirewall;

namespace Common.Telemetry.Private
{
    /// <summary>
    /// Reads the machine details sent with telemetry from WMI, the registry and the firewall. A
    /// value that cannot be read is reported as "Unknown", or 0 for numbers.
    /// </summary>
    internal class SystemInformationService : ISystemInformationService
    {
        private const string Unknown = "Unknown";
        private const string SecurityCenterScope = @"root\SecurityCenter2";
        private const string DotNetFrameworkKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full";
        private const int MonitorCountMetric = 80;

        private readonly IWindowsFirewallWrapper windowsFirewallWrapper;

        public SystemInformationService(IWindowsFirewallWrapper windowsFirewallWrapper)
        {
            this.windowsFirewallWrapper = windowsFirewallWrapper;
        }

        public string GetOperatingSystem() => Join(Query("Win32_OperatingSystem", "Caption"));

        public string GetSystemType() => Join(Query("Win32_ComputerSystem", "SystemType"));

        public string GetOperatingSystemLanguage() => CultureInfo.InstalledUICulture.EnglishName;

        public string GetCpu() => Join(Query("Win32_Processor", "Name"));

        public int GetRamSizeGB()
        {
            // FirstOrDefault gives 0 when the query returned nothing, so the method then returns
            // 0. For example, 17,045,651,456 bytes divided by 1,073,741,824 is about 15.87, which
            // rounds to 16.
            var bytes = Query("Win32_ComputerSystem", "TotalPhysicalMemory").Select(Convert.ToDouble).FirstOrDefault();
            return (int)Math.Round(bytes / (1024 * 1024 * 1024));
        }

        public string GetGpu() => Join(Query("Win32_VideoController", "Name"));

        public string GetGpuDriverVersion() => Join(Query("Win32_VideoController", "DriverVersion"));

        public int GetNumberOfScreens()
        {
            try
            {
                // Only a missing user32 library or entry point is caught; any other exception
                // reaches the caller.
                return GetSystemMetrics(MonitorCountMetric);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                Log.Warn("Could not count the screens. Exception {0}.", e);
                return 0;
            }
        }

        public string GetHighestResolution()
        {
            // Widths and heights come from two separate queries and are paired by position, and
            // Zip stops at the shorter list. With widths 1920 and 3840 and heights 1080 and 2160,
            // the areas are 2,073,600 and 8,294,400, so the result is "3840x2160".
            var widths = Query("Win32_VideoController", "CurrentHorizontalResolution").Select(Convert.ToInt32).ToList();
            var heights = Query("Win32_VideoController", "CurrentVerticalResolution").Select(Convert.ToInt32).ToList();
            var highest = widths.Zip(heights, (width, height) => (width, height)).OrderByDescending(r => r.width * r.height).ToList();
            return highest.Count == 0 ? Unknown : string.Format(CultureInfo.InvariantCulture, "{0}x{1}", highest[0].width, highest[0].height);
        }

        /// <summary>
        /// If the SecurityCenter2 namespace cannot be queried, Query's catch returns an empty list,
        /// which Join turns into Unknown.
        /// </summary>
        public string GetAntivirusProducts() => Join(Query("AntiVirusProduct", "displayName", SecurityCenterScope));

        public string GetFirewallProducts() => Join(Query("FirewallProduct", "displayName", SecurityCenterScope));

        public bool IsWindowsFirewallEnabled() => this.windowsFirewallWrapper.IsEnabled();

        public DotNetVersion GetDotNetVersion()
        {
            try
            {
                // OpenSubKey yields null when the key is absent, and the null-conditional reads
                // then give Unknown for both values.
                using var key = Registry.LocalMachine?.OpenSubKey(DotNetFrameworkKey);
                return new DotNetVersion(key?.GetValue("Version")?.ToString() ?? Unknown, key?.GetValue("Release")?.ToString() ?? Unknown);
            }
            catch (Exception e) when (e is PlatformNotSupportedException || e is UnauthorizedAccessException || e is global::System.Security.SecurityException)
            {
                Log.Warn("Could not read the .NET Framework version. Exception {0}.", e);
                return new DotNetVersion(Unknown, Unknown);
            }
        }

        /// <summary>
        /// Several values, such as the names of two video controllers, become one string like "A;
        /// B".
        /// </summary>
        private static string Join(IReadOnlyList<object> values) =>
            values.Count == 0 ? Unknown : string.Join("; ", values);

        private static IReadOnlyList<object> Query(string wmiClass, string property, string scope = @"root\cimv2")
        {
            try
            {
                using var searcher = new ManagementObjectSearcher(scope, $"SELECT {property} FROM {wmiClass}");
                using var results = searcher.Get();
                // ToList reads every result before the using declarations dispose the collection
                // and the searcher. Null values are dropped, so a property that no instance sets
                // gives an empty list.
                return results.Cast<ManagementBaseObject>().Select(result => result[property]).Where(value => value != null).ToList();
            }
            catch (Exception e) when (e is ManagementException || e is COMException || e is PlatformNotSupportedException || e is UnauthorizedAccessException)
            {
                Log.Warn("Could not read {0}.{1}. Exception {2}.", wmiClass, property, e);
                return Array.Empty<object>();
            }
        }

        [DllImport("user32.dll")]
        private static extern int GetSystemMetrics(int index);
    }
}
