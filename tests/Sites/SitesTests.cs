namespace Tests.Sites
{
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.OfflineMode;
    using CameraCompanion.OfflineMode.Private;
    using CameraCompanion.OfflineMode.Private.OfflineSites;
    using CameraCompanion.Session;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.LogIn;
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
    }
}
