/*
 * View model for the embedded sign-in page, leading the user from a session check to the sites
 * view. EnterAsync asks the session status service: signed-in users go straight to
 * TryShowSitesViewAsync, users who must sign in get a login address from the orchestration
 * service, and errors show the no-internet view. Enter subscribes to page-state changes and starts
 * a 30-second timeout. Ready stops the timer, Error reloads the login address up to two times
 * before giving up, and Completed finishes sign-in. TryShowSitesViewAsync refreshes the current
 * user, hands the access token to the cloud bridge and configures it, showing the no-internet view
 * if any step fails.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CameraCompanion.ApplicationWindow;
using CameraCompanion.ApplicationWindow.ThemeSelector;
using CameraCompanion.NorraRia.CloudBridge;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.ConnectSignIn.OpenIdConnect;
using Common.Help;
using Common.Mediating;
using Common.Telemetry;
using Common.Timers;
using ITimer = Common.Timers.ITimer;

namespace CameraCompanion.ConnectSignIn.Private
{
	internal class SignInControlViewModel : ViewModelBase, ISignInControlViewModel
	{
		/// <summary>
		/// Set only by InitializeOpenIdSignIn, which starts a new flow each time.
		/// </summary>
		public System.Uri LoginAddress
		{
			get
			{
				return this.Get<System.Uri>("LoginAddress");
			}
			private set
			{
				this.Set<System.Uri>(value, "LoginAddress");
			}
		}

		public bool UserNeedsToSignIn
		{
			get
			{
				return this.Get<bool>("UserNeedsToSignIn");
			}
			private set
			{
				this.Set<bool>(value, "UserNeedsToSignIn");
			}
		}

		public bool SignInPageReady
		{
			get
			{
				return this.Get<bool>("SignInPageReady");
			}
			private set
			{
				this.Set<bool>(value, "SignInPageReady");
			}
		}

		/// <summary>
		/// Both commands pass the browser's command parameter straight to the orchestration service
		/// and have no can-execute check.
		/// </summary>
		public IRelayCommand RedirectCommand { get; }

		public IRelayCommand LoadCompletedCommand { get; }

		public bool IsInitialMainFrameLoaded
		{
			get
			{
				return this.Get<bool>("IsInitialMainFrameLoaded");
			}
			set
			{
				this.Set<bool>(value, "IsInitialMainFrameLoaded");
			}
		}

		public bool ReloadBrowser
		{
			get
			{
				return this.Get<bool>("ReloadBrowser");
			}
			set
			{
				this.Set<bool>(value, "ReloadBrowser");
			}
		}

		public Func<Uri, bool> ShallOpenInDefaultBrowserHandler { get; }

		public HelpId HelpId => HelpId.ConnectSignIn;

		public SignInControlViewModel(
			SignInExecuteActions signInExecuteActions,
			ICloudBridgeService cloudBridgeService,
			ISessionStatusService sessionStatusService,
			ICurrentUserService currentUserService,
			ITimer timer,
			IDispatcherService dispatcherService,
			ISignInOrchestrationService signInOrchestrationService,
			IAccessTokenStore accessTokenStore, IMediator mediator)
		{
			this.signInExecuteActions = signInExecuteActions;
			this.cloudBridgeService = cloudBridgeService;
			this.sessionStatusService = sessionStatusService;
			this.currentUserService = currentUserService;
			this.timer = timer;
			this.dispatcherService = dispatcherService;
			this.signInOrchestrationService = signInOrchestrationService;
			this.accessTokenStore = accessTokenStore;
			this.mediator = mediator;
			// A theme change restarts the flow with a fresh login address. This subscription lasts
			// until Dispose, not just while the view is entered.
			this.themeChangedSubscription = mediator.DataObservable<ThemeSelectionChangedNotification>()
				.Subscribe(delegate(ThemeSelectionChangedNotification _)
				{
					this.InitializeOpenIdSignIn();
				});
			this.RedirectCommand = new RelayCommand(new Action<object>(signInOrchestrationService.HandleRedirect), null);
			this.LoadCompletedCommand = new RelayCommand(new Action<object>(signInOrchestrationService.HandleLoadCompleted), null);
			this.ShallOpenInDefaultBrowserHandler = new Func<Uri, bool>(this.HandleShallOpenInDefaultBrowser);
			// The interval is set once here, and Enter starts the timer.
			this.timer.Interval = this.maxLoadingWaitTime;
		}

		#region IMainWindowContent Implementation

		public void Enter()
		{
			Log.Debug("Entering SignInControlViewModel");

			// The handler is async, so its task goes to FailOnFaulted instead of being awaited.
			this.signInFlowPageStateChangedSubscription = this.signInOrchestrationService.SignInFlowPageStateChanged.Subscribe(delegate(SignInFlowPageState e)
			{
				this.HandleSignInFlowPageStateChangedAsync(e).FailOnFaulted();
			});

			this.timer.Tick += this.TimerOnTick;
			this.timer.StartTimer();
			// Two retries means up to three page loads: the first one plus two reloads after
			// Error.
			this.loadWebPageRetries = 2;
			this.UserNeedsToSignIn = true;
		}

		public async Task EnterAsync(CancellationToken ct)
		{
			// ConfigureAwait(true) keeps the continuation on the captured context, because the
			// later steps set bound properties and switch views.
			SessionStatus sessionStatus = await sessionStatusService.GetSessionStatusAsync().ConfigureAwait(true);
			switch (sessionStatus)
			{
				case SessionStatus.SignedIn:
				{
					Log.Info("User is already signed in.");
					await TryShowSitesViewAsync().ConfigureAwait(true);
					break;
				}
				case SessionStatus.NeedSignIn:
				{
					Log.Info("User needs to sign in.");
					InitializeOpenIdSignIn();
					UserNeedsToSignIn = true;
					break;
				}
				case SessionStatus.SessionError:
				{
					Log.Warn("Error when trying to validate session.");
					ShowNoInternetAccessView();
					break;
				}
				default:
				{
					Log.Error($"Unexpected status {sessionStatus} when getting the session status.");
					ShowNoInternetAccessView();
					break;
				}
			}
		}

		/// <summary>
		/// Only the timer is stopped here. The page-state subscription stays until a view switch or
		/// Dispose clears it.
		/// </summary>
		public void Leave()
		{
			timer.StopTimer();
			timer.Tick -= TimerOnTick;
		}

		public Task LeaveAsync(CancellationToken ct)
		{
			return Task.CompletedTask;
		}

		/// <summary>
		/// The theme subscription is released only here, along with the page-state subscription.
		/// </summary>
		public void Dispose()
		{
			timer?.Dispose();
			timer = null;
			themeChangedSubscription.Dispose();
			UnsubscribeFromSubscriptions();
		}

		#endregion

		#region Private Functions

		private readonly SignInExecuteActions signInExecuteActions;
		private readonly ICloudBridgeService cloudBridgeService;
		private readonly ISessionStatusService sessionStatusService;
		private readonly ICurrentUserService currentUserService;
		private readonly IDispatcherService dispatcherService;
		private readonly ISignInOrchestrationService signInOrchestrationService;
		private readonly IAccessTokenStore accessTokenStore;
		private readonly IMediator mediator;
		private readonly IDisposable themeChangedSubscription;
		private ITimer timer;

		private int loadWebPageRetries;
		private IDisposable signInFlowPageStateChangedSubscription;

		/// <summary>
		/// Timeout for the sign-in page to report Ready before the no-internet view is shown.
		/// </summary>
		private readonly TimeSpan maxLoadingWaitTime = TimeSpan.FromSeconds(30);

		private void InitializeOpenIdSignIn()
		{
			LoginAddress = signInOrchestrationService.InitSignInFlow();
		}

		private void UnsubscribeFromSubscriptions()
		{
			signInFlowPageStateChangedSubscription?.Dispose();
			signInFlowPageStateChangedSubscription = null;
		}

		private async Task HandleSignInFlowPageStateChangedAsync(SignInFlowPageState signInFlowPageState)
		{
			Log.Info($"Received event ({signInFlowPageState}) from Chromium event processor.");

			switch (signInFlowPageState)
			{
				case SignInFlowPageState.Ready:
				{
					SignInPageReady = true;
					// Stopping here keeps the timeout from firing once the page is shown.
					timer.StopTimer();
					break;
				}
				case SignInFlowPageState.Error:
				{
					// The decrement happens after the test. Starting at 2: 2>0 reloads and leaves
					// 1, 1>0 reloads and leaves 0, then 0>0 fails and shows the no-internet view.
					if (loadWebPageRetries-- > 0)
					{
						InitializeOpenIdSignIn();
					}
					else
					{
						ShowNoInternetAccessView();
					}

					break;
				}
				case SignInFlowPageState.Completed:
				{
					UserNeedsToSignIn = false;
					await TryShowSitesViewAsync().ConfigureAwait(true);
					break;
				}
				default:
				{
					Log.Warn($"{signInFlowPageState} was unexpected and not handled.");
					break;
				}
			}
		}

		private bool HandleShallOpenInDefaultBrowser(Uri url)
		{
			string[] allowedUrls = new[] {
				"http://vendor.example",
			};

			return allowedUrls.Any(url.AbsoluteUri.StartsWith);
		}

		private async Task TryShowSitesViewAsync()
		{
			var successfulUserFetch = await currentUserService.UpdateCurrentUserAsync().ConfigureAwait(true);

			if (!successfulUserFetch)
			{
				Log.Warn("Failed to update the current user.");
				ShowNoInternetAccessView();
				return;
			}

			// The sign-in is announced before the cloud bridge steps, so it is sent even if those
			// steps then fail.
			mediator.NotifyNewData(new AccountChangedNotification(currentUserService.CurrentUser, AccountChangedAction.SignedIn));

			if (accessTokenStore.TryGetAccessToken(out var accessToken))
			{
				Log.Debug("Updating access token in cloud bridge.");
				await cloudBridgeService.UpdateAccessTokenAsync(accessToken).ConfigureAwait(true);
			}
			else
			{
				Log.Warn("Failed to updated access token in cloud bridge.");
				ShowNoInternetAccessView();
				return;
			}

			if (!await cloudBridgeService.ConfigureCloudBridgeAsync().ConfigureAwait(true))
			{
				Log.Warn("Failed to configure cloud bridge.");
				ShowNoInternetAccessView();
				return;
			}

			// On success the page-state subscription is dropped before the sites view opens, so
			// later page events are ignored.
			UnsubscribeFromSubscriptions();
			signInExecuteActions.ShowSitesViewAction();
		}

		private void ShowNoInternetAccessView()
		{
			// Every failure path drops the page-state subscription before switching views.
			UnsubscribeFromSubscriptions();
			signInExecuteActions.ShowConnectNoInternetAccess();
		}

		private void TimerOnTick(object sender, EventArgs e)
		{
			Log.Info("Timeout while waiting for web content.");
			timer.StopTimer();
			// The view switch is sent to the UI thread through the dispatcher instead of running
			// inside the tick handler.
			dispatcherService.DispatchOnUIThread(ShowNoInternetAccessView);
		}

		#endregion
	}
}
