/*
 * Central site registry: it exposes the immutable site list, notifies about changes through an
 * event and two observables, and lets callers add, remove, rename, refresh and select the current
 * site.
 */
using System;
using System.Collections.Immutable;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Sites
{
    [SingleInstance]
    interface ISiteService
    {
        event EventHandler<EventArgs> CurrentSiteChanged;

        IImmutableList<Site> Sites { get; }
        IObservable<SiteUpdatedNotification> SiteUpdated { get; }
        IObservable<SitesRefreshedNotification> SitesRefreshed { get; }
        /// <summary>
        /// Try pattern, because there may be no current site.
        /// </summary>
        bool TryGetCurrentSite(out Site site);
        Site AddNewSite(string siteName, string siteId, string organization, bool isRefreshingSites = false);
        bool SetCurrentSite(Site site);
        Task<bool> RemoveSiteAsync(string id);
        Task RenameSiteAsync(string newSiteName);
        /// <summary>
        /// The name may be omitted, as it defaults to null.
        /// </summary>
        string SuggestNewSiteName(string name = null);
        Task<bool> RefreshSitesAsync();
    }
}
