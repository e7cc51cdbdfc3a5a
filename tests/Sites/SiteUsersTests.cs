namespace Tests.Sites
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using CameraCompanion.Sites;
    using CameraCompanion.Sites.Access.User;
    using CameraCompanion.Sites.LogIn;
    using CameraCompanion.Sites.UserAccess;
    using CameraCompanion.Sites.UserAccess.Private;
    using CameraCompanion.Wrappers.Connect.Folders;
    using CloudService;
    using global::NorraRia.Users;
    using Xunit;

    /// <summary>The users of a site and their roles, kept in the cloud.</summary>
    [Collection("Track")]
    public sealed class SiteUsersTests : IDisposable
    {
        private readonly string dataFolder = Directory.CreateTempSubdirectory("users").FullName;
        private readonly CancellationToken ct = CancellationToken.None;

        public void Dispose() => Directory.Delete(dataFolder, true);

        [Fact]
        public async Task UsersInvitedToASiteAreListedWithTheirRolesUntilRemoved()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            // Of the plugins the program's start runs, the site users' service.
            session.Resolve<UserAccessService>().Start();
            var site = await session.CreateCurrentSiteAsync("Shop");
            Assert.Equal(LogInResult.Ok, await session.Resolve<ILogInService>().LogInAsync(site, ct).WaitAsync(TimeSpan.FromSeconds(20)));
            var access = session.Resolve<IUserAccessService>();

            var ann = await access.AddCollaboratorAsync("ann@example.com", UserAccessLevel.Operator, ct);
            var bo = await access.AddCollaboratorAsync("bo@example.com", UserAccessLevel.Viewer, ct);
            var invited = new[] { "ann@example.com Operator", "bo@example.com Viewer", "user@example.com Administrator" };
            Assert.Equal(invited, await CloudUsersAsync(session, site));
            Assert.Equal(invited, await ListedAsync(access));

            Assert.True(await access.UpdateCollaboratorRoleAsync(bo.Id, UserAccessLevel.Administrator, bo.AccessLevels, ct));
            var updated = new[] { "ann@example.com Operator", "bo@example.com Administrator", "user@example.com Administrator" };
            Assert.Equal(updated, await CloudUsersAsync(session, site));
            // The site's users list takes the new role from the cloud's events.
            for (var i = 0; i < 100 && !(await ListedAsync(access)).SequenceEqual(updated); i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal(updated, await ListedAsync(access));

            Assert.True(await access.RemoveCollaboratorAsync(ann.Id, ct));
            Assert.Equal(new[] { "bo@example.com Administrator", "user@example.com Administrator" }, await CloudUsersAsync(session, site));
            Assert.DoesNotContain(await access.GetCollaboratorsAsync(), c => c.Id == ann.Id);
        }

        [Fact]
        public async Task ASitesAdministratorRemovesIt()
        {
            await using var session = await ProgramSession.StartAsync(dataFolder);
            var site = await session.CreateCurrentSiteAsync("Shop");
            var sites = session.Resolve<ISiteService>();

            // What RemoveSiteService checks before it asks for confirmation (its message boxes and
            // progress dialog are WPF's, which does not run here), then the removal it runs.
            var (failed, roles) = await session.Resolve<IFoldersClientWrapper>().GetRolesInFolderAsync(site.Id, ct);
            Assert.Equal((false, UserAccessLevel.Administrator), (failed, Assert.Single(roles)));
            Assert.True(await sites.RemoveSiteAsync(site.Id));

            Assert.True(await sites.RefreshSitesAsync());
            Assert.Empty(sites.Sites);
        }

        /// <summary>Each user of the site in the site's users list, with the names of the roles it shows.</summary>
        private static async Task<IEnumerable<string>> ListedAsync(IUserAccessService access) =>
            (await access.GetCollaboratorsAsync()).Select(c => $"{c.Email} {string.Join(",", c.AccessLevels.Order())}").Order();

        /// <summary>Each user of the site in the cloud, with the names of the roles the cloud holds.</summary>
        private async Task<IEnumerable<string>> CloudUsersAsync(ProgramSession session, Site site)
        {
            var users = await session.Resolve<IUsersClient>().GetUsersWithAccessToFolderAsync(site.Id, ct);
            return users.Data.Select(u => $"{u.Email} {string.Join(",", u.Roles.Select(r => CloudServiceStandIn.PredefinedRoles[r.Id]))}").Order();
        }
    }
}
