/*
 * Exercises the NorraRia clients, resolved from a CloudSession, against the CloudServiceStandIn
 * service that the session starts. xUnit calls InitializeAsync before each test and DisposeAsync
 * after it, so every test signs in to a fresh service and sees only the sites, devices and users
 * it creates itself, which is why the single-item assertions can hold. The helpers CreateSiteAsync
 * and AddDeviceAsync build the shared setup: an organization with one site, then an agent claimed
 * for that site, through which one device is added.
 */
namespace Tests.NorraRia
{
    using System;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using CloudService;
    using global::NorraRia.CloudStorage;
    using global::NorraRia.Common.Net;
    using global::NorraRia.Communication.CommunicationAgents;
    using global::NorraRia.Devices;
    using global::NorraRia.Event;
    using global::NorraRia.Event.Folder;
    using global::NorraRia.Folders;
    using global::NorraRia.Users;
    using global::NorraRia.Vms;
    using global::NorraRia.Vms.GraphQL.VideoSource.Inputs;
    using Xunit;

    /// <summary>
    /// The jobs of the cloud clients against the cloud service stand-in: sites, devices and agents,
    /// users, cloud storage, and the event stream.
    /// </summary>
    public class CloudClientsTests : IAsyncLifetime
    {
        /// <summary>
        /// No test cancels, so every call gets a token that never fires.
        /// </summary>
        private readonly CancellationToken ct = CancellationToken.None;
        /// <summary>
        /// Assigned in InitializeAsync; xUnit makes a new instance of the class for each test, so a
        /// session is never shared between tests.
        /// </summary>
        private CloudSession session;

        public async Task InitializeAsync() => session = await CloudSession.SignInAsync();

        public async Task DisposeAsync() => await session.DisposeAsync();

        [Fact]
        public async Task CreatedSiteIsListed()
        {
            var site = await CreateSiteAsync("Harbour");

            var listed = await session.Resolve<IFoldersClient>().GetFoldersAsync(ct);

            Assert.False(listed.HasError);
            var folder = Assert.Single(listed.Data);
            Assert.Equal((site.Id, "Harbour"), (folder.Id, folder.Name));
        }

        [Fact]
        public async Task DeviceAddedThroughTheSitesAgentIsListedUntilRemoved()
        {
            var site = await CreateSiteAsync("Depot");
            var devices = session.Resolve<IDevicesClient>();

            var device = await AddDeviceAsync(site);
            var listed = await devices.GetDevicesFromFolderAsync(site.Id, ct);
            // Removal goes by device id, and the second listing of the same site must then be
            // empty.
            var removed = await devices.RemoveDeviceAsync(device.Id, ct);
            var afterRemoval = await devices.GetDevicesFromFolderAsync(site.Id, ct);

            Assert.Equal(site.Id, device.FolderId.Id);
            Assert.Equal("ACCC8E000001", Assert.Single(listed.Data).SerialNumber);
            Assert.False(removed.HasError);
            Assert.Empty(afterRemoval.Data);
        }

        [Fact]
        public async Task VideoSourceCreatedForADeviceIsListedForIt()
        {
            var site = await CreateSiteAsync("Lobby");
            var device = await AddDeviceAsync(site);
            // The resource group for video sources is built from the site's organization id and
            // the site id, and both the create and list calls use it.
            var arn = new global::NorraRia.ResourceGroupArn(site.Organization.Id, site.Id);
            var videoSources = session.Resolve<IVideoSourceClient>();

            var created = await videoSources.CreateVideoSourceAsync(arn, new CreateVideoSourceInputDto(arn, device.Id, "Entrance", 0), ct);
            var listed = await videoSources.GetVideoSourcesAsync(arn, device.Id, ct);

            Assert.True(created.Success);
            Assert.Equal(created.Result.Id, Assert.Single(listed.Result).Id);
        }

        [Fact]
        public async Task InvitedUserIsPendingWithTheGivenRoleOnTheSite()
        {
            var site = await CreateSiteAsync("Office");
            var users = session.Resolve<IUsersClient>();

            // The role id is looked up by its display name among the service's predefined roles,
            // so the assertion compares against whatever id the service gives Viewer.
            var viewer = CloudServiceStandIn.PredefinedRoles.Single(r => r.Value == "Viewer").Key;

            var invited = await users.InviteUserAsync(site.Id, "guest@example.com", new[] { viewer }, ct);
            var collaborators = await users.GetUsersWithAccessToFolderAsync(site.Id, ct);

            // The collaborator list may hold other users, so the guest is picked by email and must
            // carry exactly the one role it was invited with.
            Assert.True(invited.Data.IsPending);
            var guest = Assert.Single(collaborators.Data, c => c.Email == "guest@example.com");
            Assert.Equal(viewer, Assert.Single(guest.Roles).Id);
        }

        [Fact]
        public async Task CloudStorageStatusShowsTheActivatedRule()
        {
            var device = await AddDeviceAsync(await CreateSiteAsync("Yard"));
            var cloudStorage = session.Resolve<ICloudStorageClient>();

            var before = await cloudStorage.GetStatusAsync(device.Id, ct);
            await cloudStorage.ActivateCloudStorageAsync(device.Id, "motion", ct);
            var after = await cloudStorage.GetStatusAsync(device.Id, ct);

            // Before activation the device reports inactive with no buckets; after activating with
            // the trigger motion, exactly one bucket carries that trigger.
            Assert.Equal(("inactive", 0), (before.Data.Status, before.Data.Buckets.Count()));
            Assert.Equal("active", after.Data.Status);
            Assert.Equal("motion", Assert.Single(after.Data.Buckets).Trigger);
        }

        [Fact]
        public async Task EventStreamDeliversTheSiteCreatedEvent()
        {
            // RunContinuationsAsynchronously keeps the awaiting test from resuming inline on the
            // thread that raises the event, and TrySetResult ignores any later events.
            var received = new TaskCompletionSource<EventDto>(TaskCreationOptions.RunContinuationsAsynchronously);
            var listener = session.Resolve<IEventStreamListener>();
            // The listener is started before the site is created, so the creation event cannot
            // slip past the subscription.
            await listener.StartAsync(CloudServiceStandIn.UserId);
            using var subscription = listener.EventReceived.Subscribe(e => received.TrySetResult(e));

            var site = await CreateSiteAsync("Gate");
            // If no event arrives within ten seconds, WaitAsync throws TimeoutException; the first
            // event that does arrive must be a folder event.
            var folderEvent = Assert.IsType<FolderEventDto>(await received.Task.WaitAsync(TimeSpan.FromSeconds(10)));
            await listener.StopAsync();

            Assert.Equal("created", folderEvent.Action);
            // The event data must hold a current folder whose id is the new site's.
            Assert.True(folderEvent.Data.TryGetCurrent(out var current));
            Assert.Equal(site.Id, current.Folder.Id);
        }

        private async Task<FolderDto> CreateSiteAsync(string name)
        {
            var folders = session.Resolve<IFoldersClient>();
            // Each call creates a new organization, so sites made by this helper never share one.
            var organization = await folders.CreateOrganizationAsync("Organization", ct);
            var site = await folders.CreateFolderAsync(name, organization.Data.OrganizationId, ct);
            Assert.False(site.HasError);
            return site.Data;
        }

        private async Task<DeviceDto> AddDeviceAsync(FolderDto site)
        {
            // The agent is claimed for the site and its organization, and the device is added
            // through that agent; every device gets the same serial, which is enough because each
            // test adds at most one.
            var agent = await session.Resolve<ICommunicationAgentClient>().ClaimAgentAsync("agent-token", site.Id, site.Organization.Id, ct);
            var device = await session.Resolve<IDevicesClient>().AddDeviceAsync(
                "ACCC8E000001", "Entrance", "192.0.2.10", new NetworkCredential("root", "pass"), agent.Data.Id, ct);
            Assert.False(device.HasError);
            return device.Data;
        }
    }
}
