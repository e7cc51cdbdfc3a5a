/*
 * Wizard page that asks for one password for all devices found. On activation it skips itself when
 * there are no devices. It also skips when the first device has non-default credentials and
 * AreEqualBy finds all the passwords equal, and then it copies that password into the
 * configuration result. Otherwise the typed password must have been typed and must pass its rules.
 * Going forward is refused when the password is the default one, and the typed password is stored
 * only when the page was not skipped.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using CameraCompanion.Credentials;
using CameraCompanion.Properties;
using CameraCompanion.Wizard;
using CameraCompanion.SetupWizard.Service;
using Common;
using Common.Extensions;
using Common.Mediating;
using Common.Help;
using System.Text.RegularExpressions;

namespace CameraCompanion.SetupWizard.SecureDevices.Private
{
    internal sealed class SecureDevicesWizardPageViewModel : WizardPageBase<SetupConfigurationResult>, ISecureDevicesWizardPageViewModel
    {
        private readonly IViewService viewService;

        public SecureDevicesWizardPageViewModel(
            IMediator mediator,
            IViewService viewService,
            IUsedPasswordsLookupService usedPasswordsLookupService,
            Func<Func<string, bool>, IPasswordViewModel> devicePasswordViewModelProvider)
            : base(mediator)
        {
            this.viewService = viewService;
            // The lookup's ContainsPassword is handed over as the check, so the password view
            // model can flag a password that is already in use.
            DevicePasswordViewModel = devicePasswordViewModelProvider.Invoke(usedPasswordsLookupService.ContainsPassword);
        }

        public override string PageTitle => Resources.WizardPage_SecureDevices_Title;
        public override HelpId HelpId => HelpId.WizardPage_SecureDevices;

        public IPasswordViewModel DevicePasswordViewModel { get; }

        protected override string GuideText => Resources.WizardPage_SecureDevices_GuideText;

        protected override bool OnValidate()
        {
            // An untouched page fails here before any validators run.
            return DevicePasswordViewModel.HasTypedPassword
                && DevicePasswordViewModel.ValidatePassword()
                && base.OnValidate();
        }

        protected override Task OnActivatedAsync(WizardDirection direction)
        {
            if (ConfigurationResult.WizardDevices.Any() == false)
            {
                // Returning here matters, because AllDevicesSameSetPassword calls First(), which
                // throws on an empty sequence.
                IsSkipped = true;
                return Task.CompletedTask;
            }

            if (AllDevicesSameSetPassword())
            {
                // The first device's password is used because the check above found them all
                // equal.
                ConfigurationResult.Password = DevicePassword.FromString(ConfigurationResult.WizardDevices.First().Credentials.Password);
                IsSkipped = true;
                return Task.CompletedTask;
            }

            IsSkipped = false;
            return Task.CompletedTask;
        }

        protected override bool ShouldNavigateForward()
        {
            // This is an exact string comparison, so the default password in another case is not
            // caught.
            if (DevicePasswordViewModel.Password == DefaultCredentials.DefaultTelvonexPassword)
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters.
                viewService.ShowMessageBox(this, Regex.Unescape(Resources.DefaultPasswordCantCreate_Message), Resources.DefaultPasswordCantCreate_Title, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                return false;
            }
            return true;
        }

        protected override void OnNavigateForward()
        {
            // A skipped page already set the password in OnActivatedAsync, so it must not be
            // overwritten with the empty field.
            if (IsSkipped == false)
            {
                ConfigurationResult.Password = DevicePassword.FromString(DevicePasswordViewModel.Password);
            }
        }

        private bool AllDevicesSameSetPassword()
        {
            // A first device that still has the default network credential offers no password to
            // reuse, so the page is shown.
            if (ConfigurationResult.WizardDevices.First().Credentials == DefaultCredentials.DefaultNetworkCredential)
            {
                return false;
            }

            return ConfigurationResult.WizardDevices.AreEqualBy(d => d.Credentials.Password);
        }
    }
}
