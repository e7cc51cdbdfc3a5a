namespace Tests.Sites
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Session;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.LogIn;
    using Xunit;

    [Collection("Track")]
    public class SitesTests
    {
        [Fact]
        public async Task RenamedSiteIsListedUnderItsNewNameFromTheCloud()
        {
            await using var session = await ProgramSession.StartAsync();
            var sites = session.Resolve<ISiteService>();
            await session.CreateCurrentSiteAsync("Shop");

            await sites.RenameSiteAsync("Shop 2");

            Assert.True(await sites.RefreshSitesAsync());
            Assert.Equal("Shop 2", Assert.Single(sites.Sites).Name);
        }

        [Fact]
        public async Task LogInToASiteStartsItsSession()
        {
            await using var session = await ProgramSession.StartAsync();
            var site = await session.CreateCurrentSiteAsync("Shop");

            Assert.Equal(LogInResult.Ok, await session.Resolve<ILogInService>().LogInAsync(site, CancellationToken.None).WaitAsync(TimeSpan.FromSeconds(20)));
            Assert.True(session.Resolve<ISiteSessionService>().InSession);
        }
    }
}
