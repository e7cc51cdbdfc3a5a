namespace Tests.Devices
{
    using System;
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
    using Squirrel;
    using Xunit;

    /// <summary>
    /// The periodic update check over the Squirrel stand-in, with the program's notification bar,
    /// view models and settings. A found update cannot be followed here: the check's loop names
    /// the outdated-version window, whose WPF base does not load on this machine.
    /// </summary>
    [Collection("Squirrel")]
    public class ApplicationUpdateTests
    {
        private readonly NotificationBarViewModel bar = new NotificationBarViewModel();
        private readonly OutdatedVersionViewModel outdated = new OutdatedVersionViewModel(null, null);
        private readonly UpdateAvailableNotificationViewModel updateAvailable = new UpdateAvailableNotificationViewModel(null, null);

        [Fact]
        public async Task AZeroIntervalTurnsTheCheckOff()
        {
            UpdateManager.PendingRelease = new ReleaseEntry(new Version(99, 0));

            await this.Checker(0, "none.json").StartAsync(CancellationToken.None);

            Assert.NotNull(UpdateManager.PendingRelease);
            Assert.Null(this.bar.Content);
            UpdateManager.PendingRelease = null;
        }

        private PeriodicUpdateChecker Checker(double minutes, string requirementsFile)
        {
            return new PeriodicUpdateChecker(
                new ProductVersionProvider(),
                new DelayService(),
                new UpdateManagerWrapper("test-source"),
                new CheckSettings { Value = new AutomaticCheckForUpdateSettings { MinutesBetweenChecks = minutes } },
                this.updateAvailable,
                new VersionSettings { Value = new MinimumApplicationVersionSettings { ReadMinimumRequirementsFromDisk = true, PathToApplicationRequirementsFile = requirementsFile } },
                new NotificationBarService(this.bar),
                null,
                this.outdated,
                null);
        }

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
