/*
 * Keeps an in-memory cache of sites, each backed by a cloud folder, and tracks which site is
 * current. RefreshSitesAsync rebuilds the cache from the folders client. After that, explicit add,
 * rename and remove calls, together with pushed folder, collaborator and organization-user events,
 * keep the cache in step. Single adds, renames and removals are published on SiteUpdated, full
 * reloads on SitesRefreshed, and a change of current site through CurrentSiteChanged. Selecting
 * the current site, or renaming it, also switches the per-site settings group and records the site
 * id as previously used.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using CameraCompanion.NorraRia.Devices;
using CameraCompanion.NorraRia.Events;
using CameraCompanion.NorraRia.Events.Notifications;
using CameraCompanion.NorraRia.Folders;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Common.Service;
using CameraCompanion.Wrappers.Connect.Folders;

using Common.Settings;

namespace CameraCompanion.Sites.Private
{
    [SingleInstance]
    internal class SiteService : ISiteService, IDisposable
    {
        /// <summary>
        /// Guards currentSite only; the sites dictionary relies on its own concurrency instead.
        /// </summary>
        private readonly object syncRoot = new object();
        private readonly ISiteNameHelper siteNameHelper;
        private readonly IFoldersClientWrapper foldersClientWrapper;
        private readonly INorraRiaDeviceRemover norraRiaDeviceRemover;
        private readonly IUserSiteSettingsRepository userSiteSettingsRepository;

        /// <summary>
        /// Resolved lazily and read only when a collaborator or organization-user event arrives.
        /// </summary>
        private readonly Lazy<ICurrentUserService> currentUserService;
        private readonly IPreviouslyUsedSiteService previouslyUsedSiteService;
        private readonly string defaultSiteName;
        private Site currentSite;

        public event EventHandler<EventArgs> CurrentSiteChanged;

        /// <summary>
        /// Cache of known sites keyed by site id, which is also the id of the backing folder.
        /// </summary>
        private readonly ConcurrentDictionary<string, Site> sites = new ConcurrentDictionary<string, Site>();

        private readonly Subject<SiteUpdatedNotification> siteUpdatedSubject = new Subject<SiteUpdatedNotification>();
        private readonly Subject<SitesRefreshedNotification> sitesRefreshedSubject = new Subject<SitesRefreshedNotification>();

        public IObservable<SiteUpdatedNotification> SiteUpdated => siteUpdatedSubject;

        public IObservable<SitesRefreshedNotification> SitesRefreshed => sitesRefreshedSubject;

        /// <summary>
        /// Builds a new immutable snapshot on each access, so callers can enumerate it while the
        /// cache changes.
        /// </summary>
        public IImmutableList<Site> Sites => sites.Values.ToImmutableArray();

        public SiteService(
            IDefaultSiteName defaultSiteName,
            ISiteNameHelper siteNameHelper,
            IFoldersClientWrapper foldersClientWrapper,
            INorraRiaDeviceRemover norraRiaDeviceRemover,
            IUserSiteSettingsRepository userSiteSettingsRepository,
            ICollaboratorEventNotifier collaboratorEventNotifier,
            IOrganizationEventNotifier organizationEventNotifier,
            IFolderEventNotifier folderEventNotifier,
            Lazy<ICurrentUserService> currentUserService,
            IPreviouslyUsedSiteService previouslyUsedSiteService)
        {
            this.defaultSiteName = defaultSiteName.Value;
            this.siteNameHelper = siteNameHelper;
            this.foldersClientWrapper = foldersClientWrapper;
            this.norraRiaDeviceRemover = norraRiaDeviceRemover;
            this.userSiteSettingsRepository = userSiteSettingsRepository;
            this.currentUserService = currentUserService;
            this.previouslyUsedSiteService = previouslyUsedSiteService;

            // Collaborator events need an async folder lookup, while the other two handlers run
            // synchronously. Organization-user events are filtered down to deletions before they
            // reach their handler.
            collaboratorEventNotifier.CollaboratorEvent.Subscribe(n => OnCollaboratorEventAsync(n).FailOnFaulted());
            folderEventNotifier.FolderEvent.Subscribe(OnFolderEvent);
            organizationEventNotifier.OrganizationUserEvent
                .Where(n => n.EventType == EventType.Deleted)
                .Subscribe(HandleOrganizationUserDeleted);
        }

        public bool TryGetCurrentSite(out Site site)
        {
            lock (syncRoot)
            {
                site = currentSite;
                return site != null;
            }
        }

        public async Task<bool> RefreshSitesAsync()
        {
            // The cache is emptied before the fetch, so if the fetch throws a non-fatal exception
            // or returns an error, Sites stays empty and false is returned.
            sites.Clear();
            ServiceResponse<IReadOnlyList<Folder>> response;
            try
            {
                response = await foldersClientWrapper.GetAllFoldersAsync(CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Debug($"Could not fetch the list of sites.");
                return false;
            }

            if (!response.TryGetResult(out IReadOnlyList<Folder> folders))
            {
                Log.Debug("An error occurred. Could not extract the list of sites from the response.");
                return false;
            }

            foreach (var folder in folders)
            {
                // Adds made during a refresh publish no per-site notification; subscribers get a
                // single SitesRefreshed after the loop instead.
                AddNewSite(folder.Name, folder.Id, folder.OrganizationId, isRefreshingSites: true);
            }

            sitesRefreshedSubject.OnNext(new SitesRefreshedNotification());
            return true;
        }

        public Site AddNewSite(string siteName, string siteId, string organizationId, bool isRefreshingSites = false)
        {
            // Name and id must be non-blank, while organizationId is not checked.
            Parameter.RequiresNotNullOrWhiteSpace(siteName);
            Parameter.RequiresNotNullOrWhiteSpace(siteId);

            var newSite = new Site(siteName, siteId, organizationId);

            sites.AddOrUpdate(siteId, newSite);
            if (!isRefreshingSites)
            {
                siteUpdatedSubject.OnNext(new SiteUpdatedNotification(newSite, SiteUpdatedAction.Added));
            }

            return newSite;
        }

        public bool SetCurrentSite(Site site)
        {
            lock (syncRoot)
            {
                // A non-null site must already be cached, matched by ordinal id comparison. Null
                // is accepted and clears the current site.
                if (site != null && !Sites.Any(s => s.Id.Equals(site.Id, StringComparison.Ordinal)))
                {
                    string message = "The site with name {0} and id {1} has not been added to the site service and therefore it cannot be set as the current site.";
                    Log.Error(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, site.Name, site.Id));
                    return false;
                }

                currentSite = site;
                // Clearing the selection leaves the previously used id unchanged but still
                // switches the settings group, with an empty id and name.
                if (!string.IsNullOrWhiteSpace(currentSite?.Id))
                {
                    previouslyUsedSiteService.SetSiteId(currentSite.Id);
                }

                userSiteSettingsRepository.SetSettingsGroup(
                    currentSite?.Id ?? string.Empty,
                    currentSite?.Name ?? string.Empty);
            }

            // Raised outside the lock and on every successful call, even when the same site is set
            // again.
            OnCurrentSiteChanged(EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// The steps run in order and stop at the first failure: devices first, then the remote
        /// folder, then local state. If device removal fails, the folder and the cached entry are
        /// kept. Once the folder is removed the site counts as removed, even when the cloud's
        /// folder-deleted event has already taken it out of memory.
        /// </summary>
        public async Task<bool> RemoveSiteAsync(string id)
        {
            if (!await norraRiaDeviceRemover.RemoveAllDevicesInSiteAsync(id, CancellationToken.None))
            {
                Log.Warn($"Failed to remove all devices in site with id: {id}. Aborting remove site.");
                return false;
            }

            if (!await foldersClientWrapper.RemoveFolderAsync(id, CancellationToken.None))
            {
                Log.Warn($"Failed to remove site with {id} from Connect. Aborting remove site.");
                return false;
            }

            RemoveSiteFromMemory(id);
            return true;
        }

        public string SuggestNewSiteName(string name = null)
        {
            // For example, with name null or blank the default site name becomes the base, and the
            // helper also receives every cached site name.
            var nameToSuggest = string.IsNullOrWhiteSpace(name) ? this.defaultSiteName : name;
            return this.siteNameHelper.SuggestNewName(nameToSuggest, Sites.Select(s => s.Name));
        }

        public async Task RenameSiteAsync(string newSiteName)
        {
            // Without a current site, the call does nothing.
            if (!TryGetCurrentSite(out Site siteToRename))
            {
                return;
            }

            // The cached entry takes the organization id returned by the service, not the one it
            // held before.
            Folder result = await foldersClientWrapper.UpdateFolderAsync(siteToRename.Id, newSiteName, siteToRename.OrganizationId, CancellationToken.None); 
            if (result != null)
            {
                RenameSite(newSiteName, siteToRename.Id, result.OrganizationId);
            }
            else
            {
                Log.Warn("Site not renamed, FolderService returned null.");
            }
        }

        public void Dispose()
        {
            siteUpdatedSubject.Dispose();
            sitesRefreshedSubject.Dispose();
        }

        protected virtual void OnCurrentSiteChanged(EventArgs e)
        {
            RaiseEvent(CurrentSiteChanged, e);
        }

        private void RaiseEvent<T>(EventHandler<T> handler, T e)
            where T : EventArgs
        {
            handler?.Invoke(this, e);
        }

        /// <summary>
        /// Handles cloud folder events; event types other than created, deleted and renamed fall
        /// through the switch and are ignored.
        /// </summary>
        private void OnFolderEvent(FolderEventNotification notification)
        {      
            switch (notification.EventType)
            {
                case EventType.Created:
                    if (!notification.TryGet(out Folder createdFolder))
                    {
                        Log.Warn($"Unable to retrieve created folder for id {notification.FolderId}.");
                        return;
                    }

                    AddNewSite(createdFolder.Name, createdFolder.Id, createdFolder.OrganizationId);
                    break;

                case EventType.Deleted:
                    // Only this path marks a removal as RemotelyRemoved; collaborator and
                    // organization-user removals report a plain Removed.
                    RemoveSiteFromMemory(notification.FolderId, siteRemotelyRemoved: true);
                    break;

                case EventType.Renamed:
                    if (!notification.TryGet(out Folder renamedFolder))
                    {
                        Log.Warn($"Unable to retrieve renamed folder with id {notification.FolderId}.");
                        return;
                    }

                    RenameSite(renamedFolder.Name, renamedFolder.Id, renamedFolder.OrganizationId);
                    break;
            }
        }

        private void RenameSite(string folderName, string folderId, string organization)
        {
            // The site is replaced by a new instance carrying the new name rather than modified in
            // place.
            var renamedSite = new Site(folderName, folderId, organization);
            sites.AddOrUpdate(folderId, renamedSite);

            // SetCurrentSite is called outside the lock so that CurrentSiteChanged handlers do not
            // run under syncRoot.
            bool isCurrent;
            lock (syncRoot)
            {
                isCurrent = folderId == (currentSite?.Id);
            }

            // Re-selecting the renamed site updates currentSite and the settings group name. The
            // membership check in SetCurrentSite passes because the new entry is already cached.
            if (isCurrent)
            {
                SetCurrentSite(renamedSite);
            }

            // Published after any CurrentSiteChanged, so current-site handlers see the new name
            // first.
            siteUpdatedSubject.OnNext(new SiteUpdatedNotification(renamedSite, SiteUpdatedAction.Renamed));
        }

        private async Task OnCollaboratorEventAsync(CollaboratorEventNotification notification)
        {
            NorraRiaUser currentUser = currentUserService.Value.CurrentUser;
            // Events about other users, or events arriving while nobody is signed in, are ignored.
            if (currentUser == null || currentUser.Id != notification.UserId)
            {
                return;
            }

            switch (notification.EventType)
            {
                case EventType.Created:
                    // The folder is fetched by id to get its name and organization, and a null
                    // result is only logged.
                    Folder folder = await foldersClientWrapper.GetFolderAsync(notification.FolderId, CancellationToken.None);
                    if (folder == null)
                    {
                        Log.Warn($"Folder {notification.FolderId} not found in Connect. User access/site removed?");
                        return;
                    }

                    AddNewSite(folder.Name, folder.Id, folder.OrganizationId);
                    break;

                case EventType.Deleted:
                    RemoveSiteFromMemory(notification.FolderId);
                    break;
            }
        }

        private void HandleOrganizationUserDeleted(OrganizationUserEventNotification notification)
        {
            NorraRiaUser user = currentUserService.Value.CurrentUser;
            if (user == null || user.Id != notification.UserId)
            {
                return;
            }

            // Sites is a snapshot, so removing entries inside the loop does not change the
            // sequence being enumerated.
            var organizationSites = Sites.Where(s => s.OrganizationId == notification.OrganizationId);
            foreach (var site in organizationSites)
            {
                RemoveSiteFromMemory(site.Id);
            }
        }

        private bool RemoveSiteFromMemory(string id, bool siteRemotelyRemoved = false)
        {
            // The settings group is dropped even when the id is not in the cache.
            userSiteSettingsRepository.RemoveSettingsGroup(id);
            var wasSuccessful = sites.TryRemove(id, out var removedSite);

            // A notification goes out only when this call removed the entry. For example, a
            // folder-deleted event arriving after RemoveSiteAsync has already removed the site
            // publishes nothing.
            if (wasSuccessful)
            {
                var action = siteRemotelyRemoved
                    ? SiteUpdatedAction.RemotelyRemoved
                    : SiteUpdatedAction.Removed;

                siteUpdatedSubject.OnNext(new SiteUpdatedNotification(removedSite, action));
            }

            return wasSuccessful;
        }
    }
}
