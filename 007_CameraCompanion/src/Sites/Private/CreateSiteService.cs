/*
 * Creates a new organization and then a site folder inside it, returning the new site or a failed
 * response. After the organization is created, the service waits up to ten seconds for the
 * matching organization-created notification, and it continues even if that wait is cancelled. The
 * current user must then be made administrator of the folder. If that fails, the service tries to
 * remove the folder again. Firmware policy and in-device diagnostics opt-in are best effort, and
 * their failures are only logged. On success the site is registered with the site service and made
 * the current site.
 */
using System;
using System.Threading.Tasks;
using NorraRia.InDeviceDiagnostics;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.Common.Service;
using CameraCompanion.Sites.Access.User;
using CameraCompanion.NorraRia.Folders;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Wrappers.Connect.Folders;
using Common.Events;

namespace CameraCompanion.Sites.Private
{
    internal class CreateSiteService : ICreateSiteService
    {
        private static readonly TimeSpan WaitForOrganizationCreatedTimeout = TimeSpan.FromSeconds(10);

        private readonly IFoldersClientWrapper foldersClientWrapper;
        private readonly ISiteService siteService;
        private readonly ICurrentUserService currentUserService;
        private readonly IFirmwarePolicyService firmwarePolicyService;
        private readonly ICreateConnectOrganizationService createConnectOrganizationService;
        private readonly IOrganizationEventNotifier organizationEventNotifier;
        private readonly IEventWaiterFactory eventWaiterFactory;
        private readonly IInDeviceDiagnosticsClient inDeviceDiagnosticsClient;

        public CreateSiteService(IFoldersClientWrapper foldersClientWrapper,
            ISiteService siteService,
            ICurrentUserService currentUserService,
            IFirmwarePolicyService firmwarePolicyService,
            ICreateConnectOrganizationService createConnectOrganizationService,
            IOrganizationEventNotifier organizationEventNotifier,
            IEventWaiterFactory eventWaiterFactory,
            IInDeviceDiagnosticsClient inDeviceDiagnosticsClient)
        {
            this.foldersClientWrapper = foldersClientWrapper;
            this.siteService = siteService;
            this.currentUserService = currentUserService;
            this.firmwarePolicyService = firmwarePolicyService;
            this.createConnectOrganizationService = createConnectOrganizationService;
            this.organizationEventNotifier = organizationEventNotifier;
            this.eventWaiterFactory = eventWaiterFactory;
            this.inDeviceDiagnosticsClient = inDeviceDiagnosticsClient;
        }

        public async Task<ServiceResponse<Site>> CreateOrganizationAndSiteAsync(string siteName, string organization, System.Threading.CancellationToken ct)
        {
            Parameter.RequiresNotNullOrWhiteSpace(siteName);
            Parameter.RequiresNotNullOrWhiteSpace(organization);

            var createOrganizationResult = await createConnectOrganizationService.CreateOrganizationAsync(organization, ct);

            // A failed organization creation stops here, before any folder is attempted.
            if (!createOrganizationResult.TryGetResult(out var organizationId))
                return ServiceResponse<Site>.FailedResponse;

            await WaitForOrganizationCreatedEventAsync(organizationId);

            var createSiteResult = await InternalCreateSiteAsync(siteName, organizationId, ct);

            return createSiteResult.Success
                ? createSiteResult
                : ServiceResponse<Site>.FailedResponse;
        }

        private async Task WaitForOrganizationCreatedEventAsync(string organizationId)
        {
            try
            {
                // The filter matches only a Created event for this organization id, so
                // notifications about other organizations or other event types do not end the
                // wait.
                using (var eventWaiter = eventWaiterFactory.CreateEventWaiter<OrganizationEventNotification>(
                    organizationEventNotifier.OrganizationEvent,
                    n => n.EventType == EventType.Created && n.OrganizationId == organizationId,
                    WaitForOrganizationCreatedTimeout))
                {
                    await eventWaiter.WaitForEventAsync();
                }
            }

            catch (TaskCanceledException)
            {
                // Swallowing the cancellation lets site creation go ahead without confirmation
                // that the organization exists.
                Log.Warn("Failed to wait for organization created event, trying to create site anyways.");
            }
        }

        private async Task<ServiceResponse<Site>> InternalCreateSiteAsync(string siteName, string organizationId, System.Threading.CancellationToken ct)
        {
            var folder = await foldersClientWrapper.CreateFolderAsync(siteName, organizationId, ct);

            // A null folder means creation failed. The organization created earlier is left in
            // place.
            if (folder == null)
                return ServiceResponse<Site>.FailedResponse;

            var currentUser = currentUserService.CurrentUser;

            // A missing current user is treated like a failed role assignment, because no
            // administrator can be set, and the folder is then removed.
            if (currentUser == null
                || !await foldersClientWrapper.AddRoleInFolderAsync(folder.Id, currentUser.Id, UserAccessLevel.Administrator, ct))
            {
                Log.Warn($"Could not add role to folder: {folder.Name}[{folder.Id}].");
                // If the removal also fails, the folder remains and only a warning records it.
                if (!await foldersClientWrapper.RemoveFolderAsync(folder.Id, ct))
                    Log.Warn($"Could not remove folder: {folder.Name}[{folder.Id}].");

                return ServiceResponse<Site>.FailedResponse;
            }

            // A policy failure does not abort, and the site is still created.
            if (!await firmwarePolicyService.SetFirmwarePolicyAsync(folder.Id, ct))
                Log.Warn($"Could not set firmware folder policy: {folder.Name}[{folder.Id}].");

            Log.Info($"Enabling In-Device Diagnostics for {folder.Name}[{folder.Id}].");

            // Diagnostics opt-in is requested for every new site. An error is logged and otherwise
            // ignored.
            var result = await inDeviceDiagnosticsClient.SetOptInAsync(folder.Id, true, ct);

            if (result.HasError)
            {
                Log.Warn($"Failed to enable device diagnostics for {folder.Name}[{folder.Id}]. Error: '{result.ErrorInfo}'.");
            }

            // The site is registered under the folder's name, id and organization id as returned
            // by the folders client, not the raw siteName argument, and is then selected as
            // current.
            var site = siteService.AddNewSite(folder.Name, folder.Id, folder.OrganizationId, false);
            siteService.SetCurrentSite(site);

            return new ServiceResponse<Site>(site);
        }
    }
}
