/*
 * Keeps the signed-in account's display data and the sign-out command state in step with two
 * mediator streams. Account-change notifications set the user, name, initials and email, then
 * recompute whether sign-out is allowed. Enter-site notifications set IsEnteringIntoSite and
 * recompute the same flag. Both recomputations go through SignOutIsPossible, whose first call ever
 * returns false. Running the sign-out command first asks a logout validator, then the user, and
 * only then hands off to the sign-out helper.
 */
using System;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows;
using CameraCompanion.NorraRia.Users;
using CameraCompanion.Configuration.Operations;
using CameraCompanion.Sites.LogIn;
using JetBrains.Annotations;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Common.Mediating;
using CameraCompanion.SignOut;

namespace CameraCompanion.ApplicationWindow.Account.Private
{
    [SingleInstance]
    internal class AccountViewModel : ViewModelBase, IAccountViewModel
    {
        private readonly IViewService viewService;
        private readonly ILogoutValidator logoutValidator;
        private readonly ISignOutHelper signOutHelper;
        /// <summary>
        /// False until SignOutIsPossible runs once; that first run flips it and reports false,
        /// whichever notification triggered it.
        /// </summary>
        private bool hasStartedCompanion;

        [UsedImplicitly]
        public AccountViewModel(IMediator mediator, IViewService viewService, ILogoutValidator logoutValidator, ISignOutHelper signOutHelper)
        {
            this.viewService = viewService;
            this.logoutValidator = logoutValidator;
            this.signOutHelper = signOutHelper;

            hasStartedCompanion = false;
            IsEnteringIntoSite = false;

            // The command is enabled by CanSignOut, which only the two notification handlers
            // change.
            SignOutCommand = new RelayCommandAsync(SignOutAsync, () => CanSignOut);

            mediator.DataObservable<AccountChangedNotification>().Subscribe(HandleAccountChangedEvent);
            mediator.DataObservable<EnterSiteNotification>().Subscribe(HandleEnterSiteEvent);
        }

        public IAsyncCommand SignOutCommand { get; }

        public bool IsSignedIn
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool CanSignOut
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public bool IsEnteringIntoSite
        {
            get => Get<bool>();
            private set => Set(value);
        }

        public NorraRiaUser NorraRiaUser
        {
            get => Get<NorraRiaUser>();
            private set => Set(value);
        }

        public string Email
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Name
        {
            get => Get<string>();
            private set => Set(value);
        }

        public string Initials
        {
            get => Get<string>();
            private set => Set(value);
        }

        private void HandleAccountChangedEvent(AccountChangedNotification notification)
        {
            // IsSignedIn depends only on whether the notification carries a user; the display
            // fields and then the sign-out flag are updated after it.
            IsSignedIn = notification.NorraRiaUser != null;
            UpdateUserAccount(notification);
            HandleCurrentUserUpdatedEvent(notification);
        }

        private void UpdateUserAccount(AccountChangedNotification notification)
        {
            NorraRiaUser = notification.NorraRiaUser;
            if (NorraRiaUser == null)
            {
                Log.Info("No current user found.");
                HandleMissingUser(notification);
            }
            else
            {
                // String concatenation treats a null part as empty, so a missing last name yields
                // the first name followed by a space.
                Name = NorraRiaUser.FirstName + " " + NorraRiaUser.LastName;
                Initials = NorraRiaUser.Initials;
                Email = NorraRiaUser.Email;

                Log.Info($"NorraRia Account: {Name}, {Email}");
            }
        }

        private void HandleMissingUser(AccountChangedNotification notification)
        {
            Name = string.Empty;
            Initials = string.Empty;

            // On a deliberate sign-out the email is blanked; any other action that arrives with no
            // user puts the failure text in the email field instead.
            Email = notification.Action == AccountChangedAction.SignedOut ? string.Empty : Properties.Resources.UserAccount_Failed;
        }

        private void HandleCurrentUserUpdatedEvent(AccountChangedNotification notification)
        {
            // NorraRiaUser is set again here on purpose, so SignOutIsPossible sees the user
            // from this notification whatever UpdateUserAccount did.
            NorraRiaUser = notification.NorraRiaUser;
            CanSignOut = SignOutIsPossible();
        }

        private void HandleEnterSiteEvent(EnterSiteNotification notification)
        {
            IsEnteringIntoSite = notification.State == EnterSiteState.EnteringSite;
            CanSignOut = SignOutIsPossible();
        }

        private bool SignOutIsPossible()
        {
            // Example: the first notification of either kind, even one carrying a user while no
            // site is being entered, leaves CanSignOut false; every later notification uses the
            // user-and-site rule below.
            if (hasStartedCompanion == false)
            {
                hasStartedCompanion = true;
                return false;
            }

            // Sign-out needs a current user and must not overlap entering a site.
            return NorraRiaUser != null && IsEnteringIntoSite == false;
        }

        private async Task SignOutAsync()
        {
            // Either refusal ends the command with no further action here; the confirmation box is
            // shown only after validation passes.
            if (logoutValidator.Validate() == false)
            {
                return;
            }

            if (GetUserConfirmation() == false)
            {
                return;
            }

            Log.Info("ControlEvent - Sign Out and Show Sign In Page");
            await signOutHelper.SignOutAndShowSignInPageAsync();
        }

        private bool GetUserConfirmation()
        {
            // Only an explicit Yes counts as confirmation; No is the default button.
            return viewService.ShowMessageBox(this, Properties.Resources.SignOutConfirmationText, Properties.Resources.UserAccount_SignOutTitle, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No) ==
                   MessageBoxResult.Yes;
        }
    }
}
