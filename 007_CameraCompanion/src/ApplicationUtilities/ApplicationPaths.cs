/*
 * Builds the folder paths the program uses. ApplicationData is recomputed on every read from the
 * entry assembly's company and product names under the local application data folder. Firmware and
 * Applications are fixed temp-folder paths, set once when the class is first used.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace CameraCompanion.ApplicationUtilities
{
    public static class ApplicationPaths
    {
        public static string ApplicationData => Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), CompanyName, ProductName);

        public static string Firmware { get; } = Path.Combine(Path.GetTempPath(), "Companion Firmware files");

        public static string Applications { get; } = Path.Combine(Path.GetTempPath(), "Companion application files");
        private static string ProductName => EntryAssemblyFileVersionInfo().ProductName;

        private static string CompanyName => EntryAssemblyFileVersionInfo().CompanyName;

        private static FileVersionInfo EntryAssemblyFileVersionInfo() => FileVersionInfo.GetVersionInfo(Assembly.GetEntryAssembly().Location);
    }
}
