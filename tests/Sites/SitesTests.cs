namespace Tests.Sites
{
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.NorraRia.Folders;
    using CameraCompanion.Sites;
    using CameraCompanion.Wrappers.Connect.Folders;
    using Xunit;

    public class SitesTests
    {
        [Fact]
        public async Task RenamedSiteIsListedUnderItsNewNameFromTheCloud()
        {
            await using var session = await ProgramSession.StartAsync();
            var sites = session.Resolve<ISiteService>();
            Assert.True((await session.Resolve<ICreateConnectOrganizationService>().CreateOrganizationAsync("Org", CancellationToken.None)).TryGetResult(out var organizationId));
            var folder = await session.Resolve<IFoldersClientWrapper>().CreateFolderAsync("Shop", organizationId, CancellationToken.None);

            Assert.True(sites.SetCurrentSite(sites.AddNewSite(folder.Name, folder.Id, organizationId)));
            await sites.RenameSiteAsync("Shop 2");

            Assert.True(await sites.RefreshSitesAsync());
            Assert.Equal("Shop 2", Assert.Single(sites.Sites).Name);
        }
    }
}
