/*
 * Drives a multi-page wizard window for one wizard type. OnLoadedAsync builds the title and pages
 * and activates the first page. After that, pages change only through WizardNavigationNotification
 * messages from the mediator. Each message steps one page at a time, passes each page the previous
 * page's configuration result, and keeps stepping past skipped pages. Stepping forward from the
 * last page executes the base OK command instead. While a step runs, LoadingNextPage is true,
 * which disables every navigation command.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationStartup.InitialSetupWizard;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.Common.Service.Dialog.ContinueWarner;
using CameraCompanion.Properties;
using Common.Help;
using Common.Mediating;
using Common.Telemetering;

namespace CameraCompanion.Wizard.Private.ViewModels
{
    internal sealed class WizardWindowViewModel : HelpEnabledDialogViewModelBase, IWizardWindowViewModel
    {
        private readonly IHelpService helpService;
        private readonly IDoYouWantToContinueWarner doYouWantToContinueWarner;
        private readonly IWizardPageBuilder wizardPageBuilder;
        private readonly ICloseApplicationWarner closeApplicationWarner;
        private readonly IInitialSetupWizardFlagsRetriever initialSetupWizardFlagsRetriever;
        private readonly WizardType wizardType;
        private readonly IDisposable navigationSubscription;
        /// <summary>
        /// Set once the view unloads; after that, Finish is disabled and forward navigation from
        /// the last page does nothing.
        /// </summary>
        private bool isDialogResultConsideredSet;

        public WizardWindowViewModel(
            WizardType wizardType,
            IMediator mediator,
            IHelpService helpService,
            IDoYouWantToContinueWarner doYouWantToContinueWarner,
            IWizardPageBuilder wizardPageBuilder,
            ICloseApplicationWarner closeApplicationWarner,
            IInitialSetupWizardFlagsRetriever initialSetupWizardFlagsRetriever) : base(HelpId.Wizard, helpService)
        {
            this.wizardType = wizardType;
            this.helpService = helpService;
            this.doYouWantToContinueWarner = doYouWantToContinueWarner;
            this.wizardPageBuilder = wizardPageBuilder;
            this.closeApplicationWarner = closeApplicationWarner;
            this.initialSetupWizardFlagsRetriever = initialSetupWizardFlagsRetriever;

            // The commands only call the current page's navigation methods; this class changes
            // CurrentPage only in OnLoadedAsync and in the notification handler. Next and Finish
            // run the same action and differ only in when they are enabled.
            BackCommand = new RelayCommand(() => CurrentPage.NavigateBackward(), CanExecuteNavigateBackward);
            NextCommand = new RelayCommand(() => CurrentPage.NavigateForward(), CanExecuteNavigateForward);
            FinishCommand = new RelayCommand(() => CurrentPage.NavigateForward(), CanExecuteFinishCommand);

            SetTelemetryName();

            // Each notification starts a navigation that is not awaited here, so a second one can
            // begin before the first ends.
            navigationSubscription = mediator.DataObservable<WizardNavigationNotification>().Subscribe(n => HandleWizardNavigationAsync(n).FailOnFaulted());
        }

        public ICommand BackCommand { get; }
        public ICommand NextCommand { get; }
        public ICommand FinishCommand { get; }

        public IImmutableList<IWizardPage> Pages
        {
            get => Get<IImmutableList<IWizardPage>>();
            private set => Set(value);
        }

        public string Title
        {
            get => Get<string>();
            private set => Set(value);
        }

        public IWizardPage CurrentPage
        {
            get => Get<IWizardPage>();
            set => Set(value);
        }

        public bool OnFirstPage
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool OnLastPage
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool LoadingNextPage
        {
            get => Get<bool>();
            set => Set(value);
        }

        public string TelemetryName
        {
            get => Get<string>();
            private set => Set(value);
        }

        /// <summary>
        /// Disposes the subscription first, so no new navigation starts while the pages are being
        /// disposed.
        /// </summary>
        public void Dispose()
        {
            navigationSubscription.Dispose();

            foreach (var page in Pages)
            {
                page.Dispose();
            }
        }

        public override async Task OnLoadedAsync()
        {
            // Set before the pages are built, so the commands stay disabled until the first page
            // is ready.
            LoadingNextPage = true;

            (Title, Pages) = wizardPageBuilder.CreatePages(wizardType);
            CurrentPage = Pages.First();

            // The first page has no previous page, so it is activated with its own default
            // configuration result.
            await CurrentPage.ActivateAsync(CurrentPage.CreateDefaultConfigurationResult(), WizardDirection.Forward);

            if (CurrentPage.IsSkipped)
            {
                // If the first page is skipped, the handler moves on to the next shown page;
                // OnFirstPage is still set true below, so that page counts as first.
                await HandleWizardNavigationAsync(new WizardNavigationNotification(WizardDirection.Forward, CurrentPage.BasicConfigurationResult));
            }

            OnFirstPage = true;
            OnLastPage = IsOnLastPage(Pages.IndexOf(CurrentPage));

            LoadingNextPage = false;
        }

        /// <summary>
        /// Closes without asking when no page is loaded or the current page does not ask for a
        /// warning; otherwise it closes only if the user confirms. Closing also clears the
        /// close-application warning state.
        /// </summary>
        public override void Close()
        {
            if (CurrentPage == null
                 || !CurrentPage.WarnOnClose
                 || doYouWantToContinueWarner.Warn(Resources.Common_Cancel, Resources.Common_Are_you_sure_you_want_to_cancel_installation, TelemetryResources.OnClose))
            {
                closeApplicationWarner.SetWarningState(false, null);

                base.Close();
            }
        }

        public override void OnUnloaded()
        {
            isDialogResultConsideredSet = true;

            base.OnUnloaded();
        }

        /// <summary>
        /// Shows help for the current page rather than the window's own help id, and does nothing
        /// before the pages are loaded.
        /// </summary>
        protected override void ShowHelp()
        {
            if(CurrentPage != null)
            {
                Log.Info("ControlEvent - show help id: {0}", CurrentPage.HelpId);
                helpService.ShowHelp(CurrentPage.HelpId);
            }
        }

        private bool CanExecuteNavigateBackward() => CurrentPage != null && !OnFirstPage && CurrentPage.CanNavigateToPrevious && !LoadingNextPage;

        private bool CanExecuteNavigateForward() => CurrentPage != null && !OnLastPage && CurrentPage.CanNavigateToNext && !LoadingNextPage;

        /// <summary>
        /// There is no null check for CurrentPage here. It relies on OnLastPage being false until a
        /// page is current, which short-circuits the rest of the condition.
        /// </summary>
        private bool CanExecuteFinishCommand() => OnLastPage && CurrentPage.CanNavigateToNext && !isDialogResultConsideredSet && !LoadingNextPage;

        private async Task HandleWizardNavigationAsync(WizardNavigationNotification notification)
        {
            LoadingNextPage = true;

            // Forward steps by +1 and Backward by -1. For example, going back from index 3 lands
            // on 2, and if page 2 is skipped the loop goes on to 1.
            var indexOffset = notification.Direction == WizardDirection.Forward ? 1 : -1;

            do
            {
                // Read on every pass, so a skipped page hands on whatever result its own
                // activation left, not the result of the page the user left.
                var basicConfigurationResult = CurrentPage.BasicConfigurationResult;
                var wizardPageIndex = Pages.IndexOf(CurrentPage) + indexOffset;

                if (OnLastPage && notification.Direction == WizardDirection.Forward)
                {
                    if (isDialogResultConsideredSet)
                    {
                        return;
                    }

                    OkCommand.Execute(null);
                    return;
                }

                if (wizardPageIndex < 0 || wizardPageIndex > Pages.Count)
                {
                    Log.Error("Error trying to navigate in wizard, new index out of bounds.");
                    return;
                }

                CurrentPage = Pages[wizardPageIndex];
                // The first page is the first one not skipped. If every page were skipped,
                // IndexOf(null) gives -1 and this is false.
                OnFirstPage = wizardPageIndex == Pages.IndexOf(Pages.FirstOrDefault(p => !p.IsSkipped));
                OnLastPage = IsOnLastPage(wizardPageIndex);

                await CurrentPage.ActivateAsync(basicConfigurationResult, notification.Direction);
            } while (CurrentPage.IsSkipped);

            LoadingNextPage = false;
            // Asks WPF to re-evaluate the commands' CanExecute now that loading has ended.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// The index counts as last if it is the final page. For the initial-setup wizard it also
        /// counts as last when no later flag marks a page to show; for example, with flags [true,
        /// true, false, false], index 1 is last.
        /// </summary>
        private bool IsOnLastPage(int pageIndex)
        {
            if (pageIndex == Pages.Count - 1)
            {
                return true;
            }

            return wizardType == WizardType.InitialSetup && !initialSetupWizardFlagsRetriever.InitialSetupWizardFlags.Skip(pageIndex + 1).Any(shouldShow => shouldShow);
        }

        private void SetTelemetryName()
        {
            // Wizard types without a specific entry use the generic wizard telemetry name.
            TelemetryName = wizardType switch
            {
                WizardType.InitialSetup => TelemetryResources.InitialSetupWizard,
                WizardType.CreateSite => TelemetryResources.CreateSiteWizard,
                WizardType.AddDevices => TelemetryResources.AddDevicesWizard,
                WizardType.InstallWebRTC => TelemetryResources.InstallWebRTCWizard,
                _ => TelemetryResources.Wizard
            };
        }
    }
}
