/*
 * Drives the application's menu button. It exposes commands for help, feedback, system reports,
 * site switching, About, telemetry settings, log-out and What's New, plus visibility and header
 * values the menu binds to. Most commands either open a dialog through the view service or
 * delegate to a service, passing this view model along. Both log-out paths share one sequence: the
 * logout validator must approve, then the log-out service runs, then the main window switches to
 * the sign-in page. Derived properties read session, site and offline state on each access, so
 * they refresh only when a change notification is raised, which CurrentContent's setter does for
 * all of them.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CameraCompanion.ApplicationWindow.Menu.Private.Feedback;
using CameraCompanion.ApplicationWindow.SystemReport;
using CameraCompanion.ApplicationWindow.Telemetry;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.OfflineMode;
using CameraCompanion.Session;
using CameraCompanion.Sites;
using CameraCompanion.Sites.LogIn;
using CameraCompanion.Sites.SwitchToSite;
using Common.FeatureToggling;
using Common.Help;

namespace CameraCompanion.ApplicationWindow.Menu.Private
{
	internal class MenuButtonControlViewModel : ViewModelBase, IMenuButtonControlViewModel
	{
		private readonly IHelpService helpService;
		private readonly Func<HelpId> currentHelpId;
		private readonly IViewService viewService;
		private readonly ISystemReportService systemReportService;
		private readonly ISiteService siteService;
		private readonly ILogOutService logOutService;
		private readonly ISwitchSiteFlyOutControlViewModel switchSiteFlyOutControlViewModel;
		private readonly ISiteSessionService siteSession;
		private readonly IMainWindowContentSelector mainWindowContentSelector;
		private readonly ILogoutValidator logoutValidator;
		private readonly IOfflineState offlineState;
		private readonly Func<CameraCompanion.ApplicationWindow.WhatsNew.WhatsNewPage, CameraCompanion.ApplicationWindow.WhatsNew.IWhatsNewDialogViewModel> whatsNewDialogViewModelProvider;
		private readonly CameraCompanion.ApplicationWindow.WhatsNew.IWhatsNewService whatsNewService;

		/// <summary>
		/// The About, telemetry and account view models are kept as single instances and reused
		/// each time their dialogs open, while the What's New view model is built fresh for each
		/// opening by the provider function.
		/// </summary>
		public MenuButtonControlViewModel(
			IHelpService helpService,
			Func<HelpId> currentHelpId,
			IViewService viewService,
			ISystemReportService systemReportService,
			ISiteService siteService,
			CameraCompanion.ApplicationWindow.About.IAboutDialogViewModel aboutDialogViewModel,
			ITelemetrySettingDialogViewModel telemetrySettingDialogViewModel,
			ILogOutService logOutService,
			ISwitchSiteFlyOutControlViewModel switchSiteFlyOutControlViewModel,
			IFeedbackService feedbackService,
			ISiteSessionService siteSession,
			IMainWindowContentSelector mainWindowContentSelector,
			CameraCompanion.ApplicationWindow.Account.IAccountViewModel accountViewModel,
			ILogoutValidator logoutValidator,
			IOfflineState offlineState,
			Func<CameraCompanion.ApplicationWindow.WhatsNew.WhatsNewPage, CameraCompanion.ApplicationWindow.WhatsNew.IWhatsNewDialogViewModel> whatsNewDialogViewModelProvider,
			CameraCompanion.ApplicationWindow.WhatsNew.IWhatsNewService whatsNewService,
			IFeatureToggleService featureToggleService)
		{
			this.AboutDialogViewModel = aboutDialogViewModel;
			this.TelemetrySettingDialogViewModel = telemetrySettingDialogViewModel;
			this.AccountViewModel = accountViewModel;

			this.helpService = helpService;
			this.currentHelpId = currentHelpId;
			this.viewService = viewService;
			this.systemReportService = systemReportService;
			this.siteService = siteService;
			this.logOutService = logOutService;
			this.switchSiteFlyOutControlViewModel = switchSiteFlyOutControlViewModel;
			this.siteSession = siteSession;
			this.mainWindowContentSelector = mainWindowContentSelector;
			this.logoutValidator = logoutValidator;
			this.offlineState = offlineState;
			this.whatsNewDialogViewModelProvider = whatsNewDialogViewModelProvider;
			this.whatsNewService = whatsNewService;

			this.ShowHelpCommand = new RelayCommand(this.ShowHelp);
			this.GenerateSystemReportCommand = new RelayCommandAsync(this.GenerateSystemReportAsync);
			this.OpenFlyOutCommand = new RelayCommandAsync(this.OpenFlyOutAsync);
			this.ShowAboutCommand = new RelayCommand(this.ShowAbout);
			this.ShowTelemetrySettingCommand = new RelayCommand(this.ShowTelemetrySetting);
			this.LogOutCommand = new RelayCommandAsync(this.LogOutAsync);
			this.ShowWhatsNewCommand = new RelayCommand(this.ShowWhatsNew);
			// Feedback can execute only while the feature toggle reports FeedbackEnabled. The
			// lambda reads the toggle whenever the command's executability is queried, not once at
			// construction.
			this.ShowFeedbackCommand = new RelayCommandAsync(() => feedbackService.ShowFeedbackDialogAsync(this), () => featureToggleService.FeedbackEnabled);
		}

		public ICommand ShowHelpCommand { get; }

		public RelayCommandAsync ShowFeedbackCommand { get; }

		public RelayCommandAsync GenerateSystemReportCommand { get; }

		public RelayCommandAsync OpenFlyOutCommand { get; }

		public ICommand ShowAboutCommand { get; }

		public ICommand ShowTelemetrySettingCommand { get; }

		public ICommand LogOutCommand { get; }

		public ICommand ShowWhatsNewCommand { get; }

		public CameraCompanion.ApplicationWindow.About.IAboutDialogViewModel AboutDialogViewModel { get; }

		public ITelemetrySettingDialogViewModel TelemetrySettingDialogViewModel { get; }

		public CameraCompanion.ApplicationWindow.Account.IAccountViewModel AccountViewModel { get; }

		public IMainWindowContent CurrentContent
		{
			get { return this.Get<IMainWindowContent>(); }
			set
			{
				this.Set(value);
				// LogOutVisibility, SwitchSiteVisibility and LogOutHeader raise no notifications
				// of their own, so switching content is what updates them.
				this.NotifyAllPropertiesChanged();
			}
		}

		public Visibility LogOutVisibility => this.siteSession.InSession ? Visibility.Visible : Visibility.Collapsed;

		/// <summary>
		/// Visible only in a session, online, with more than one site. For example, two sites in a
		/// session while online shows it, and a single site or offline mode hides it.
		/// </summary>
		public Visibility SwitchSiteVisibility => this.siteSession.InSession && this.siteService.Sites.Count > 1 && !this.offlineState.IsOfflineMode ? Visibility.Visible : Visibility.Collapsed;

		public CameraCompanion.ApplicationWindow.WhatsNew.WhatsNewPage WhatsNewPage
		{
			get { return this.Get<CameraCompanion.ApplicationWindow.WhatsNew.WhatsNewPage>(); }
			private set { this.Set(value); }
		}

		/// <summary>
		/// Without a current site the header is an empty string instead of a formatted log-out
		/// label.
		/// </summary>
		public string LogOutHeader => this.siteService.TryGetCurrentSite(out Site site) ? Properties.Resources.HelpButtonControlViewModel_LogOut.FormatUI(site.Name) : string.Empty;

		public override void OnLoaded()
		{
			// The page of features to show is fetched once when the view loads and reused by every
			// later What's New dialog.
			this.WhatsNewPage = this.whatsNewService.GetFeaturesToShow(true);
		}

		private void ShowHelp()
		{
			// The help id is read at click time, so help follows whatever content is current
			// rather than what was current at construction.
			var helpId = this.currentHelpId();
			Log.Info("ControlEvent - show help id: {0}", helpId);
			this.helpService.ShowHelp(helpId);
		}

		private Task GenerateSystemReportAsync()
		{
			return this.systemReportService.ChooseFileAndGenerateSystemReportAsync(this);
		}

		private async Task OpenFlyOutAsync()
		{
			var result = await this.switchSiteFlyOutControlViewModel.OpenFlyOutAsync();
			// A null result means no site was picked from the fly-out, so nothing happens;
			// otherwise the chosen result is passed to the log-out service.
			if (result != null)
			{
				// A rejected validation returns before log-out, leaving the session and the page
				// unchanged.
				if (!this.logoutValidator.Validate())
				{
					return;
				}

				await this.logOutService.LogOutAsync(result);
				await this.mainWindowContentSelector.ShowSignInPageAsync();
			}
		}

		private void ShowWhatsNew()
		{
			Log.Info("ControlEvent - show whats new");
			this.viewService.ShowDialog<CameraCompanion.ApplicationWindow.WhatsNew.WhatsNewDialog>(this, this.whatsNewDialogViewModelProvider(this.WhatsNewPage));
		}

		private void ShowAbout()
		{
			Log.Info("ControlEvent - show about box");
			this.viewService.ShowDialog<CameraCompanion.ApplicationWindow.About.AboutDialog>(this, this.AboutDialogViewModel);
		}

		private void ShowTelemetrySetting()
		{
			Log.Info("ControlEvent - show telemetry setting dialog");
			this.viewService.ShowDialog<CameraCompanion.ApplicationWindow.Telemetry.TelemetrySettingDialog>(this, this.TelemetrySettingDialogViewModel);
		}

		private async Task LogOutAsync()
		{
			if (!this.logoutValidator.Validate())
			{
				return;
			}

			// Passing null here separates a plain log-out from the site-switch path, which passes
			// the fly-out result.
			await this.logOutService.LogOutAsync(null);
			await this.mainWindowContentSelector.ShowSignInPageAsync();
		}
	}
}
