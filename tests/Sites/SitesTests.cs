namespace Tests.Sites
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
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
    using Telvonex.Firmware.FirmwareInfo;
    using Xunit;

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

            await sites.RenameSiteAsync("Shop 2");

            Assert.True(await sites.RefreshSitesAsync());
            Assert.Equal("Shop 2", Assert.Single(sites.Sites).Name);
        }

        [Fact]
        public async Task LogInToASiteStartsItsSession()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var site = await session.CreateCurrentSiteAsync("Shop");

            Assert.Equal(LogInResult.Ok, await session.Resolve<ILogInService>().LogInAsync(site, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.True(session.Resolve<ISiteSessionService>().InSession);
        }

        [Fact]
        public async Task SiteStoredForOfflineUseOpensWithoutTheCloud()
        {
            string siteId;
            await using (var online = await ProgramSession.StartAsync(dataFolder))
            {
                var site = await online.CreateCurrentSiteAsync("Cabin");
                Assert.True((await online.Resolve<IOfflineSiteService>().AddOrUpdateAsync(site.Id, site.Name, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(15))).Success);
                siteId = site.Id;
            }

            await using var offline = await ProgramSession.StartAsync(dataFolder, offline: true);
            Assert.True((await offline.Resolve<IOfflineSiteCache>().TryGetSiteAsync(siteId)).TryGetResult(out var stored));
            await offline.Resolve<IStartOfflineModeSessionService>().StartAsync(stored, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(15));

            Assert.True(offline.Resolve<ISiteSessionService>().InSession);
            Assert.True(offline.Resolve<ISiteService>().TryGetCurrentSite(out var current));
            Assert.Equal("Cabin", current.Name);
        }

        [Fact]
        public async Task UpgradeTriggeredOnADeviceChangesItsFirmwareStatusOnTheSite()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var site = await session.CreateCurrentSiteAsync("Yard");
            var agent = await session.Resolve<ICommunicationAgentClient>().ClaimAgentAsync("agent-token", site.Id, site.OrganizationId, CancellationToken.None);
            var device = await session.Resolve<IDevicesClient>().AddDeviceAsync("ACCC8E000001", "Gate", "192.0.2.10", new NetworkCredential("root", "pass"), agent.Data.Id, CancellationToken.None);
            session.Service.ReportDeviceFirmware(device.Data.Id, "7A1", "10.12.0");
            session.Service.ReleaseFirmware("7A1", "Latest", "11.1.0");
            var firmware = session.Resolve<IFirmwareClientWrapper>();

            var before = Assert.Single(await firmware.GetFirmwareStatusAsync(site.Id, CancellationToken.None));
            Assert.True(await firmware.TriggerAvailableUpgradeAsync(device.Data.Id, CancellationToken.None));
            var after = Assert.Single(await firmware.GetFirmwareStatusAsync(site.Id, CancellationToken.None));

            Assert.Equal((device.Data.Id, FirmwareStatus.CanDeployFirmware), (before.DeviceId, before.Status));
            Assert.Equal((device.Data.Id, FirmwareStatus.OngoingDeployment), (after.DeviceId, after.Status));
        }

        [Fact]
        public async Task DeploymentsForATaggedVersionAreTheNewerReleasesOfItsHardwareOnTheLatestTrack()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            foreach (var (hardwareId, track, version) in new[] { ("7A1", "Latest", "11.2.0"), ("7A1", "Latest", "10.11.0"), ("7A1", "LongTermSupport", "10.12.5"), ("8B2", "Latest", "12.0.0"), ("7A1", "Latest", "11.1.0") })
            {
                session.Service.ReleaseFirmware(hardwareId, track, version);
            }

            var deployments = await session.Resolve<IFirmwareClientWrapper>().GetFirmwareDeploymentsAsync("10.12.0_beta2", new HardwareId("7A1"), CancellationToken.None);

            Assert.Equal(new[] { "11.1.0", "11.2.0" }, deployments.Select(d => d.Version));
        }
    }
}
