/*
 * Runs the sign-out and leave-session flows. Each one shows a progress dialog over the sign-out
 * service's attempt and keeps it up for at least two seconds. It then logs out the site if a
 * session is open and switches the main window to the sign-in page. IsSigningOut is true for the
 * whole of either flow. The window content selector is resolved lazily, on first use.
 */
namespace CameraCompanion.SignOut.Private
{
    using System;
    using System.Threading.Tasks;
    using Telvonex.Core.DependencyInjection;
    using CameraCompanion.ApplicationWindow;
    using CameraCompanion.ConnectSignIn.OpenIdConnect;
    using CameraCompanion.Common.UI.Progress;
    using CameraCompanion.Properties;
    using CameraCompanion.Session;
    using Sites.LogIn;

    [SingleInstance]
    internal class SignOutHelper : ISignOutHelper
    {
        /// <summary>
        /// Lazy, so the selector is only created when a page is first shown.
        /// </summary>
        private readonly Lazy<IMainWindowContentSelector> mainWindowContentSelector;
        private readonly ISignOutService signOutService;
        /// <summary>
        /// Passed as the dialog's minimum show time, so even a quick attempt keeps the dialog up
        /// for two seconds.
        /// </summary>
        private readonly TimeSpan minimumSignOutTime = TimeSpan.FromSeconds(2);
        private readonly ILogOutService logOutService;
        private readonly IProgressService progressService;
        private readonly ISiteSessionService siteSession;

        public SignOutHelper(
            ISignOutService signOutService,
            Lazy<IMainWindowContentSelector> mainWindowContentSelector,
            ILogOutService logOutService,
            IProgressService progressService,
            ISiteSessionService siteSession)
        {
            this.signOutService = signOutService;
            this.mainWindowContentSelector = mainWindowContentSelector;
            this.logOutService = logOutService;
            this.progressService = progressService;
            this.siteSession = siteSession;
        }

        public bool CanSignOut => this.signOutService.CanSignOut;

        public bool IsSigningOut { get; private set; }

        /// <summary>
        /// Leaves the session, logs out the site and shows the sign-in page
        /// </summary>
        public async Task LeaveSessionAndShowSignInPageAsync()
        {
            try
            {
                // Set before the dialog starts and cleared in finally, so it resets even when the
                // dialog or the page switch throws.
                IsSigningOut = true;
                await this.progressService.ShowProgressDialogAsync(
                    this.signOutService.TrySignOutAsync(),
                    Resources.SignOutService_Leave_session,
                    Resources.SignOutService_Leaving_session,
                    minimumDialogShowTime: this.minimumSignOutTime);

                // Reached only if the dialog call returns normally; if it throws, the sign-in page
                // is not shown.
                await this.LogOutAndShowSignInPageAsync();
            }
            finally
            {
                IsSigningOut = false;
            }
        }

        /// <summary>
        /// OpenIdConnect sign out, logs out the site and shows the sign-in page
        /// </summary>
        public async Task SignOutAndShowSignInPageAsync()
        {
            try
            {
                IsSigningOut = true;
                await this.progressService.ShowProgressDialogAsync(
                    this.signOutService.TrySignOutAsync(),
                    Resources.SignOutService_Sign_out,
                    Resources.SignOutService_Signing_out,
                    minimumDialogShowTime: this.minimumSignOutTime);

                await this.LogOutAndShowSignInPageAsync();
            }
            finally
            {
                IsSigningOut = false;
            }
        }

        public async Task LogOutAndShowSignInPageAsync()
        {
            // With no open site session the log-out is skipped and the sign-in page is shown
            // directly.
            if (this.siteSession.InSession)
            {
                await this.logOutService.LogOutAsync();
            }

            await this.mainWindowContentSelector.Value.ShowSignInPageAsync();
        }

        public void RestartOffline()
        {
            this.mainWindowContentSelector.Value.RestartInOfflineModeAsync();
        }
    }
}
