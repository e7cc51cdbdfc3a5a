/*
 * Runs site features end to end against a ProgramSession on a temporary data folder, with
 * session.Service acting as the cloud (issuing sites, tokens and firmware releases). The tests
 * cover renaming a site, reading back site analytics, logging in and cancelling a log-in, and
 * storing a site for offline use. They also cover triggering a firmware upgrade on an enrolled
 * device and listing newer firmware deployments. Calls that could hang are bounded with WaitAsync,
 * and the firmware test polls with short delays until the device reports its new state.
 */
namespace Tests.Sites
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Configuration.SiteAnalytics.Private;
    using CameraCompanion.Devices.Firmware;
    using CameraCompanion.Devices.Firmware.Private.UpgradeDialog;
    using CameraCompanion.OfflineMode;
    using CameraCompanion.OfflineMode.Private;
    using CameraCompanion.OfflineMode.Private.OfflineSites;
    using CameraCompanion.Session;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.LogIn;
    using CameraCompanion.Wrappers.Connect.Firmware;
    using global::NorraRia.Communication.CommunicationAgents;
    using global::NorraRia.Devices;
    using global::NorraRia.Firmware;
    using global::Common;
    using global::Common.Mediating;
    using Telvonex.Firmware.FirmwareInfo;
    using Xunit;

    /// <summary>
    /// Shares the "Track" collection with the cloud relay tests, so xUnit runs them one after
    /// another.
    /// </summary>
    [Collection("Track")]
    public sealed class SitesTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("sites").FullName;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task RenamedSiteIsListedUnderItsNewNameFromTheCloud()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var sites = session.Resolve<ISiteService>();
            await session.CreateCurrentSiteAsync("Shop");

            // The rename goes to the cloud; the refresh then reads the site list back from it.
            await sites.RenameSiteAsync("Shop 2");

            Assert.True(await sites.RefreshSitesAsync());
            Assert.Equal("Shop 2", Assert.Single(sites.Sites).Name);
        }

        /// <summary>
        /// The site page's device analytics: a site the program creates starts opted in, and the toggle's
        /// off and on are read back from the cloud; with no current site there is nothing to set.
        /// </summary>
        [Fact]
        public async Task ASitesDeviceAnalyticsStartOnAndAreReadBackAsSet()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var analytics = session.Resolve<ISiteAnalyticsService>();
            // With no current site yet, setting analytics fails.
            Assert.False(await analytics.SetSiteAnalyticsAsync(true, CancellationToken.None));

            Assert.True((await session.Resolve<ICreateSiteService>().CreateOrganizationAndSiteAsync("Shop", "Org", CancellationToken.None)).Success);

            // TryGetResult must succeed and give true: a newly created site starts opted in.
            Assert.True((await analytics.GetSiteAnalyticsAsync(CancellationToken.None)).TryGetResult(out var created) && created);
            Assert.True(await analytics.SetSiteAnalyticsAsync(false, CancellationToken.None));
            Assert.True((await analytics.GetSiteAnalyticsAsync(CancellationToken.None)).TryGetResult(out var off) && !off);
            Assert.True(await analytics.SetSiteAnalyticsAsync(true, CancellationToken.None));
            Assert.True((await analytics.GetSiteAnalyticsAsync(CancellationToken.None)).TryGetResult(out var on) && on);
        }

        [Fact]
        public async Task LogInToASiteStartsItsSession()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var site = await session.CreateCurrentSiteAsync("Shop");

            // WaitAsync turns a hung log-in into a timeout instead of a stalled test.
            Assert.Equal(LogInResult.Ok, await session.Resolve<ILogInService>().LogInAsync(site, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.True(session.Resolve<ISiteSessionService>().InSession);
        }

        [Fact]
        public async Task LogInCancelledBeforeItStartsIsCanceledAndNoLongerInProgress()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var site = await session.CreateCurrentSiteAsync("Shop");
            var logIn = session.Resolve<ILogInService>();

            // A token cancelled before the call makes the log-in end as Canceled and clears the
            // in-progress flag.
            Assert.Equal(LogInResult.Canceled, await logIn.LogInAsync(site, new CancellationToken(true)).WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.False(logIn.IsLoginInProgress);
        }

        [Fact]
        public async Task SiteStoredForOfflineUseOpensWithoutTheCloud()
        {
            string siteId;
            // The online session is disposed at the end of this block, before the offline session
            // opens on the same folder.
            await using (var online = await ProgramSession.StartAsync(dataFolder))
            {
                var site = await online.CreateCurrentSiteAsync("Cabin");
                Assert.True((await online.Resolve<IOfflineSiteService>().AddOrUpdateAsync(site.Id, site.Name, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(15))).Success);
                siteId = site.Id;
            }

            // offline: true starts the program without reaching the cloud, so the site can only
            // come from what the online session stored.
            await using var offline = await ProgramSession.StartAsync(dataFolder, offline: true);
            Assert.True((await offline.Resolve<IOfflineSiteCache>().TryGetSiteAsync(siteId)).TryGetResult(out var stored));
            await offline.Resolve<IStartOfflineModeSessionService>().StartAsync(stored, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(15));

            Assert.True(offline.Resolve<ISiteSessionService>().InSession);
            Assert.True(offline.Resolve<ISiteService>().TryGetCurrentSite(out var current));
            Assert.Equal("Cabin", current.Name);
        }

        [Fact]
        public async Task UpgradeTriggeredOnAnEnrolledDeviceBringsItUpToDateOnTheSite()
        {
            // A camera at an address of this machine, where the agent that enrols it with the cloud answers.
            var host = Tests.Devices.DevicesContainer.SetUp("127.0.26.4");
            // Hardware 7A1 at 10.12.0; the 11.1.0 release on Latest below makes an upgrade
            // available for it.
            host.Parameters["Properties.System.HardwareID"] = "7A1";
            host.Parameters["Properties.Firmware.Version"] = "10.12.0";
            await using var session = await ProgramSession.StartAsync(dataFolder);
            // Logs in with one device enrolled at the host's address and returns that device's
            // cloud id.
            var deviceId = await session.LogInWithDeviceAsync("ACCC8E000001", "Gate", "127.0.26.4", enrolled: true);
            Assert.True(session.Resolve<ISiteService>().TryGetCurrentSite(out var site));
            session.Service.ReleaseFirmware("7A1", "Latest", "11.1.0");
            var firmware = session.Resolve<IFirmwareClientWrapper>();
            var triggered = session.Resolve<IFirmwareTriggeredStateService>();

            // The status read before the upgrade is triggered; it must be CanDeployFirmware, as
            // asserted further down.
            var before = Assert.Single(await firmware.GetFirmwareStatusAsync(site.Id, CancellationToken.None));
            Assert.True(await firmware.TriggerAvailableUpgradeAsync(deviceId, CancellationToken.None));
            // As the upgrade dialog tells of the upgrade it triggered (its view model needs WPF, which does not load here).
            session.Resolve<IMediator>().NotifyNewData(new UpgradeTriggeredNotification((SerialNumber)"ACCC8E000001", true));
            Assert.Equal(new[] { (SerialNumber)"ACCC8E000001" }, triggered.GetTriggeredDevices());
            // The device restarts on the new firmware, and its agent reports it once the device is back.
            var seen = new System.Collections.Generic.List<FirmwareStatus>();
            // Polls up to 200 times, 50 ms apart, until the last status seen is UpToDate. The i ==
            // 0 test keeps seen[^1] from being read while the list is empty.
            for (var i = 0; i < 200 && (i == 0 || seen[^1] != FirmwareStatus.UpToDate); i++)
            {
                seen.Add(Assert.Single(await firmware.GetFirmwareStatusAsync(site.Id, CancellationToken.None)).Status);
                await Task.Delay(50);
            }

            // The deployment's end takes the device out of maintenance, which ends its triggered state.
            for (var i = 0; i < 100 && triggered.GetTriggeredDevices().Count > 0; i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal((deviceId, FirmwareStatus.CanDeployFirmware), (before.DeviceId, before.Status));
            // Distinct keeps first-seen order, so the statuses must have gone from
            // OngoingDeployment to UpToDate with nothing else in between.
            Assert.Equal(new[] { FirmwareStatus.OngoingDeployment, FirmwareStatus.UpToDate }, seen.Distinct());
            // The host now runs 11.1.0 and restarted exactly once.
            Assert.Equal(("11.1.0", 1), (host.Parameters["Properties.Firmware.Version"], host.Restarts));
            Assert.Empty(triggered.GetTriggeredDevices());
        }

        [Fact]
        public async Task DeploymentsForATaggedVersionAreTheNewerReleasesOfItsHardwareOnTheLatestTrack()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            // Released out of order and across tracks and hardware. For 7A1 on Latest: 11.2.0,
            // 10.11.0 and 11.1.0. The LongTermSupport release and the 8B2 release are the wrong
            // track or hardware.
            foreach (var (hardwareId, track, version) in new[] { ("7A1", "Latest", "11.2.0"), ("7A1", "Latest", "10.11.0"), ("7A1", "LongTermSupport", "10.12.5"), ("8B2", "Latest", "12.0.0"), ("7A1", "Latest", "11.1.0") })
            {
                session.Service.ReleaseFirmware(hardwareId, track, version);
            }

            var deployments = await session.Resolve<IFirmwareClientWrapper>().GetFirmwareDeploymentsAsync("10.12.0_beta2", new HardwareId("7A1"), CancellationToken.None);

            // From 10.12.0_beta2 only the newer 7A1 Latest releases remain, in ascending order:
            // 10.11.0 is older, and the other two are excluded.
            Assert.Equal(new[] { "11.1.0", "11.2.0" }, deployments.Select(d => d.Version));
        }
    }
}
