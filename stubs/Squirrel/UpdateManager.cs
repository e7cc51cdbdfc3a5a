// Stand-in for Squirrel's update manager. An app counts as installed when Update.exe sits in the
// folder above the app's folder, as an installed copy has it. No update source is contacted: an
// update is found only when one has been set in PendingRelease.
using System;
using System.Diagnostics;
using System.IO;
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

        /// <summary>
        /// The release the next UpdateApp installs; null means the source has no newer release.
        /// </summary>
        public static ReleaseEntry PendingRelease { get; set; }

        public string UrlOrPath { get; }

        public string ApplicationName { get; }

        public string RootAppDirectory { get; }

        public string AppDirectory { get; }

        public bool IsInstalledApp => File.Exists(Path.Combine(RootAppDirectory, "Update.exe"));

        /// <summary>
        /// Takes the pending release, if any, and returns it; null when there was nothing to update.
        /// </summary>
        public Task<ReleaseEntry> UpdateApp()
        {
            ReleaseEntry release = PendingRelease;
            PendingRelease = null;
            return Task.FromResult(release);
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
