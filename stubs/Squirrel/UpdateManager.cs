// Stand-in for Squirrel's update manager. An app counts as installed when Update.exe sits in the
// folder above the app's folder, as an installed copy has it. An update is the newest release that
// the RELEASES file at the update source (a folder, or an http(s) address) lists above the running
// program's version; nothing is downloaded or installed.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace Squirrel
{
    public class UpdateManager : IDisposable
    {
        public UpdateManager(string urlOrPath, string applicationName = null, string rootDirectory = null)
        {
            UrlOrPath = urlOrPath;
            string appFolder = Path.GetDirectoryName(Assembly.GetEntryAssembly()?.Location) ?? AppContext.BaseDirectory;
            AppDirectory = appFolder;
            RootAppDirectory = rootDirectory ?? Path.GetDirectoryName(appFolder.TrimEnd(Path.DirectorySeparatorChar)) ?? appFolder;
            ApplicationName = applicationName ?? Path.GetFileName(RootAppDirectory);
        }

        public string UrlOrPath { get; }

        public string ApplicationName { get; }

        public string RootAppDirectory { get; }

        public string AppDirectory { get; }

        public bool IsInstalledApp => File.Exists(Path.Combine(RootAppDirectory, "Update.exe"));

        /// <summary>
        /// Reads the source's RELEASES list (lines "SHA1 NAME-VERSION-full.nupkg SIZE") and returns
        /// the newest release above the running version; null when there is none or no source.
        /// </summary>
        public async Task<ReleaseEntry> UpdateApp()
        {
            if (UrlOrPath == null)
            {
                return null;
            }

            string releases;
            if (UrlOrPath.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || UrlOrPath.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                using var client = new HttpClient();
                releases = await client.GetStringAsync(UrlOrPath.TrimEnd('/') + "/RELEASES");
            }
            else
            {
                releases = await File.ReadAllTextAsync(Path.Combine(UrlOrPath, "RELEASES"));
            }

            Version current = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0);
            Version newest = releases.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
                .Select(line => line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                .Where(fields => fields.Length >= 2)
                .Select(fields => fields[1].Split('-'))
                .Select(parts => parts.Length >= 3 && Version.TryParse(parts[^2], out Version version) ? version : null)
                .Where(version => version != null && version > current)
                .Max();
            return newest == null ? null : new ReleaseEntry(newest);
        }

        /// <summary>
        /// Starts the given program (this one by default) with the arguments; the caller exits after.
        /// </summary>
        public static Task<Process> RestartAppWhenExited(string exeToStart = null, string arguments = null)
        {
            string exe = exeToStart ?? Process.GetCurrentProcess().MainModule?.FileName;
            return Task.FromResult(Process.Start(new ProcessStartInfo(exe, arguments ?? string.Empty) { UseShellExecute = false }));
        }

        public void Dispose()
        {
        }
    }

    public class ReleaseEntry
    {
        public ReleaseEntry(Version version)
        {
            Version = version;
        }

        public Version Version { get; }
    }
}
