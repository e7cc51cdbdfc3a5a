/*
 * Runs a fly-out for choosing another site to switch to. OpenFlyOutAsync builds the list from the
 * site service, leaving out the current site, opens the fly-out and returns a task. That task
 * completes with the chosen Site when one is switched to, or with null if the fly-out closes
 * first. The visible list is filtered and sorted by SearchText on every read, and Next and
 * Previous move CurrentSite through that filtered list. OpenFlyOutAsync must run before the
 * fly-out is closed or a site is switched, because both of those complete the shared siteTask.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Localization.Translation;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Help;

namespace CameraCompanion.Sites.SwitchToSite
{  
    [Translated]
    [SingleInstance]
    internal class SwitchSiteFlyOutControlViewModel : ViewModelBase, ISwitchSiteFlyOutControlViewModel
    {
        private readonly ISiteService siteService;
        private readonly IHelpService helpService;
        private IList<SwitchableSiteViewModel> switchableSites;
        /// <summary>
        /// A new one is created by each OpenFlyOutAsync call. Because results are set with
        /// TrySetResult, only the first of a site choice or a close sets the result, and later
        /// calls are ignored.
        /// </summary>
        private TaskCompletionSource<Site?> siteTask;
        public SwitchSiteFlyOutControlViewModel(ISiteService siteService, IHelpService helpService)
        {
            this.siteService = siteService;
            this.helpService = helpService;
            switchableSites = new List<SwitchableSiteViewModel>();
            SwitchSiteCommand = new RelayCommand(SwitchSite, CanSwitchToSite);
            HelpCommand = new RelayCommand(ShowHelp);
            CloseFlyOutCommand = new RelayCommand(() => { IsFlyOutOpen = false; });
            NextCommand = new RelayCommand(SelectNextSite, CanSwitchToSite);
            PreviousCommand = new RelayCommand(SelectPreviousSite, CanSwitchToSite);
        }

        public bool IsFlyOutOpen
        {
            get => Get<bool>();
            set
            {
                // Closing completes a pending task with null. If SwitchSite has already set a
                // site, this call has no effect.
                if (!value)
                {
                    UserControlWidth = 0;
                    siteTask.TrySetResult(null);
                }
                else
                {
                    UserControlWidth = 1;
                }

                Set(value);
            }
        }

        public int UserControlWidth
        {
            get => Get<int>();
            private set => Set(value);
        }

        public ICommand SwitchSiteCommand { get; }
        public ICommand HelpCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand PreviousCommand { get; }
        public ICommand CloseFlyOutCommand { get; }
        /// <summary>
        /// Rebuilt on every read: a case-insensitive substring match on Name, then ordered by
        /// SiteNameCustomSorter using the search text. Each read returns a new list of the same
        /// view model instances, so IndexOf still finds CurrentSite.
        /// </summary>
        public IEnumerable<SwitchableSiteViewModel> SwitchableSites => switchableSites
            .Where(site => site.Name.ToUpperInvariant().Contains(SearchText.ToUpperInvariant()))
            .OrderBy(i => i.Name, new SiteNameCustomSorter(SearchText))
            .ToList();

        public SwitchableSiteViewModel? CurrentSite
        {
            get => Get<SwitchableSiteViewModel?>();
            set => Set(value);
        }

        public Visibility NoSitesVisibility =>
            SwitchableSites.Any() ? Visibility.Collapsed : Visibility.Visible;

        public bool IsSearchBoxFocused { get; private set; }

        /// <summary>
        /// Each change sends notifications, then selects the first match under the new filter (null
        /// if there is none) and notifies again, so bindings see the new CurrentSite.
        /// </summary>
        public string SearchText 
        {
            get => Get<string?>() ?? string.Empty;
            set
            {
                Set(value);
                NotifyAllPropertiesChanged(); 

                CurrentSite = SwitchableSites.FirstOrDefault();
                NotifyAllPropertiesChanged();
            }        
        }

        /// <summary>
        /// The order matters: the new task must exist before SetSiteList runs and before the
        /// fly-out opens. IsSearchBoxFocused goes from false to true with a notification in
        /// between, so bindings see a change.
        /// </summary>
        public Task<Site?> OpenFlyOutAsync()
        {
            IsSearchBoxFocused = false;
            siteTask = new TaskCompletionSource<Site?>();
            SetSiteList();
            IsFlyOutOpen = true;
            NotifyAllPropertiesChanged();
            IsSearchBoxFocused = true;
            NotifyAllPropertiesChanged();
            return siteTask.Task;
        }

        public void SelectNextSite()
        {
            // Nothing happens when the current site is already last. For example, with A, B, C and
            // B current, position 1 becomes 2 and C is selected. If CurrentSite is not in the
            // filtered list, IndexOf gives -1 and the first site is selected.
            if (CurrentSite != SwitchableSites.Last())
            {
                var position = SwitchableSites.ToList().IndexOf(CurrentSite!);
                var next = ++position;
                CurrentSite = SwitchableSites.ElementAt(next);
                NotifyAllPropertiesChanged();
            }
        }

        public void SelectPreviousSite()
        {
            // Mirrors SelectNextSite: with A, B, C and C current, it moves to B. At the first
            // site, nothing changes.
            if (CurrentSite != SwitchableSites.First())
            {

                var position = SwitchableSites.ToList().IndexOf(CurrentSite!);
                var prev = --position;
                CurrentSite = SwitchableSites.ElementAt(prev);
                NotifyAllPropertiesChanged();
            }
        }

        /// <summary>
        /// Guards the switch, next and previous commands, each of which needs at least one site
        /// that matches the current search.
        /// </summary>
        private bool CanSwitchToSite()
        {
            return SwitchableSites.Any();
        }

        private void SetSiteList()
        {
            // When there is no current site, currentSite is null and the filter below keeps every
            // site.
            if (!siteService.TryGetCurrentSite(out var currentSite))
            {
                Log.Info("Current site is null.");
            }

            // Sites are compared by Id. Each entry gets SwitchSite(Site) as its action, so
            // clicking any entry completes the same siteTask.
            switchableSites = siteService.Sites
                .Where(site => currentSite == null || site.Id != currentSite.Id)
                .Select(site => new SwitchableSiteViewModel(site, SwitchSite))
                .OrderBy(site => site.Name)
                .ToList();

            // SearchText is cleared only in SwitchSite, so after a plain close the earlier filter
            // still applies when choosing this first site.
            if (SwitchableSites.Any())
            {
                CurrentSite = SwitchableSites.FirstOrDefault();
            }
        }

        private void SwitchSite()
        {
            SwitchSite(CurrentSite!.Site);
        }

        /// <summary>
        /// Completes the task first, then clears the list and search text and closes. The close's
        /// own TrySetResult(null) is then ignored because the task already has a result.
        /// </summary>
        private void SwitchSite(Site site)
        {
            siteTask.TrySetResult(site);
            switchableSites = new List<SwitchableSiteViewModel>();
            SearchText = string.Empty;
            IsFlyOutOpen = false;
        }

        private void ShowHelp()
        {
            // Closing before showing help completes any pending site task with null.
            Log.Info("ControlEvent - show help id: {0}", HelpId.ActiveSensorPage);
            IsFlyOutOpen = false;
            helpService.ShowHelp(HelpId.ActiveSensorPage);
        }
    }
}
