/*
 * Checks the update manager wrapper against local folders laid out as update sources, and checks
 * that PeriodicUpdateChecker shows nothing when its interval is zero. Source writes a RELEASES
 * file naming one package. The wrapper reports an update for a listed release newer than the
 * running program and none for an older one. Checker wires the checker to the program's delay,
 * version and notification-bar services, with setting doubles that hold the interval and the
 * requirements file, and passes null for the remaining arguments.
 */
namespace Tests.Devices
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.ApplicationStartup.Services;
    using CameraCompanion.ApplicationStartup.Services.Private;
    using CameraCompanion.ApplicationUpdate.Private;
    using CameraCompanion.ApplicationUpdate.Private.OutdatedVersion;
    using CameraCompanion.ApplicationUpdate.Private.ProductUpdates;
    using CameraCompanion.ApplicationWindow.NotificationBar.Private;
    using CameraCompanion.Common.Delay.Private;
    using CameraCompanion.Wrappers.Squirrel.Private;
    using global::Common.Settings;
    using global::Common.Telemetry;
    using Xunit;

    /// <summary>
    /// The periodic update check over the Squirrel stand-in, with the program's notification bar,
    /// view models and settings. A found update cannot be followed here: the check's loop names
    /// the outdated-version window, whose WPF base does not load on this machine.
    /// </summary>
    public class ApplicationUpdateTests
    {
        /// <summary>
        /// Shared with Checker so a test can read what the notification bar shows.
        /// </summary>
        private readonly NotificationBarViewModel bar = new NotificationBarViewModel();
        private readonly OutdatedVersionViewModel outdated = new OutdatedVersionViewModel(null, null);
        private readonly UpdateAvailableNotificationViewModel updateAvailable = new UpdateAvailableNotificationViewModel(null, null);

        [Fact]
        public async Task TheUpdateSourceListingANewerReleaseHasAnUpdate()
        {
            // Version 99999.0.0 lies above the running version and 0.1.0 below it; using disposes
            // each wrapper.
            using var newer = new UpdateManagerWrapper(Source("RalreNor-99999.0.0-full.nupkg"));
            using var older = new UpdateManagerWrapper(Source("RalreNor-0.1.0-full.nupkg"));

            Assert.True(await newer.CheckForAndUpdateApplicationAsync());
            Assert.False(await older.CheckForAndUpdateApplicationAsync());
        }

        [Fact]
        public async Task AZeroIntervalTurnsTheCheckOff()
        {
            // With MinutesBetweenChecks at 0, StartAsync completes and the bar stays empty even
            // though the source lists a newer release.
            await this.Checker(0, "none.json", Source("RalreNor-99999.0.0-full.nupkg")).StartAsync(CancellationToken.None);

            Assert.Null(this.bar.Content);
        }

        /// <summary>
        /// A folder whose RELEASES file lists the one package, as an update source holds it.
        /// </summary>
        private static string Source(string package)
        {
            // Each call gets a fresh temporary folder, so the sources of different tests never
            // mix.
            string folder = Directory.CreateTempSubdirectory().FullName;
            // One RELEASES line in hash, file name, size order; the version that the wrapper
            // compares comes from the package file name.
            File.WriteAllText(Path.Combine(folder, "RELEASES"), $"0123456789ABCDEF0123456789ABCDEF01234567 {package} 1024\n");
            return folder;
        }

        /// <summary>
        /// The minutes value becomes the check interval, and requirementsFile becomes the
        /// minimum-version file read from disk; the bar and both view models are the class fields.
        /// </summary>
        private PeriodicUpdateChecker Checker(double minutes, string requirementsFile, string source)
        {
            return new PeriodicUpdateChecker(
                new ProductVersionProvider(),
                new DelayService(),
                new UpdateManagerWrapper(source),
                new CheckSettings { Value = new AutomaticCheckForUpdateSettings { MinutesBetweenChecks = minutes } },
                this.updateAvailable,
                new VersionSettings { Value = new MinimumApplicationVersionSettings { ReadMinimumRequirementsFromDisk = true, PathToApplicationRequirementsFile = requirementsFile } },
                new NotificationBarService(this.bar),
                null,
                this.outdated,
                null);
        }

        /// <summary>
        /// Setting double: Value holds what the checker reads, there is no default, and writing or
        /// attaching a settings service does nothing.
        /// </summary>
        private sealed class CheckSettings : IAutomaticCheckForUpdateSettings
        {
            public AutomaticCheckForUpdateSettings DefaultValue => null;

            public AutomaticCheckForUpdateSettings Value { get; set; }

            public void WriteSetting()
            {
            }

            public void SetSettingsService(ISettingsService settingsService)
            {
            }
        }

        private sealed class VersionSettings : IMinimumApplicationVersionSettings
        {
            public MinimumApplicationVersionSettings DefaultValue => null;

            public MinimumApplicationVersionSettings Value { get; set; }

            public void WriteSetting()
            {
            }

            public void SetSettingsService(ISettingsService settingsService)
            {
            }
        }
    }
}
