using System;
using System.Collections.Immutable;
using System.Linq;
using NorraRia.CloudBridge;
using Common.OS;
using Common.Telemetry;
using Common.WindowsFirewall;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// Implements the <see cref="IInitialSetupWizardFlagsRetriever" /> interface.
    /// </summary>
    internal class InitialSetupWizardFlagsRetriever : IInitialSetupWizardFlagsRetriever
    {
        #region Private Fields

        /// <summary>
        /// This is our current hash for the license agreement.
        /// This should be used to determine wheter we should show the license agreement when the file changes.
        /// When updating the hash, make sure to add a new one to the versioning!
        /// Edit Hash without releasing new version:
        /// Replace this string with new hash, but also update those below
        /// Edit Hash and release a new version:
        /// Tag the current HashWhenVersioningChanged1 to HashWhenVersioningChanged2...
        /// ... and then add a new HashWhenVersioningChanged1 with the new value.
        /// </summary>
        private const string HashWhenVersioningChanged1 = "FXmxOtmliPkuEWjNc9//cM2kitLc9WEVdX9A1bn6sJU=";

        private const string HashWhenVersioningChanged2 = "A/TCWg2ZUdtNGXxRNUbOuO+Z6j2hheAJOiKAunaTtC4=";

        private static readonly IImmutableList<(string hashWhenCompanionWasUpdated,
            string lastKnownHashInTheOtherVersion)> LicenseAgreementFormatChanges =
            ImmutableArray.Create((HashWhenVersioningChanged1, HashWhenVersioningChanged2));

        private readonly IRegistryService registryService;
        private readonly IWindowsFirewallWrapper windowsFirewallWrapper;
        private readonly ICloudBridgeExecutableProvider executableProvider;
        private readonly ILicenseAgreementHashProvider licenseAgreementHashProvider;

        private InitialSetupWizardFlags initialSetupWizardFlags;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="InitialSetupWizardFlagsRetriever"/> class.
        /// </summary>
        /// <param name="registryService">Registry service</param>
        /// <param name="windowsFirewallWrapper">The windows firewall wrapper</param>
        /// <param name="executableProvider">Cloud bridge executable provider.</param>
        /// <param name="licenseAgreementHashProvider">License Agreement hash provider.</param>
        public InitialSetupWizardFlagsRetriever(IRegistryService registryService,
            IWindowsFirewallWrapper windowsFirewallWrapper, ICloudBridgeExecutableProvider executableProvider, ILicenseAgreementHashProvider licenseAgreementHashProvider)
        {
            this.registryService = registryService;
            this.windowsFirewallWrapper = windowsFirewallWrapper;
            this.executableProvider = executableProvider;
            this.licenseAgreementHashProvider = licenseAgreementHashProvider;
        }

        /// <inheritdoc />
        public InitialSetupWizardFlags InitialSetupWizardFlags => initialSetupWizardFlags ?? (initialSetupWizardFlags = GetInitialSetupWizardFlags());

        /// <summary>
        /// Every key is read on the first access only. The retriever caches the result, so later
        /// registry writes do not change the flags during this run.
        /// </summary>
        private InitialSetupWizardFlags GetInitialSetupWizardFlags()
        {
            // A missing value (null) means the page was never completed. The stored value itself
            // is never inspected.
            var selectLanguageShown = registryService.ReadApplicationKey(RegistryKeyHelper.SelectLanguageShown);
            var telemetryNotificationShown = registryService.ReadApplicationKey(RegistryKeyHelper.TelemetryNotificationShown);

            var flags = new InitialSetupWizardFlags
            {
                ShouldShowSelectLanguagePage = selectLanguageShown == null,
                ShouldShowFirewallPage = ShouldShowFirewallPage(),
                ShouldShowLicenseAgreementPage = ShouldShowLicenseAgreementPage(),
                ShouldShowTelemetryNotificationPage = telemetryNotificationShown == null
            };

            return flags;
        }

        /// <summary>
        /// This returns true only when the firewall is enabled, the UDP rule for the cloud bridge
        /// executable is missing, and FirewallPageShown is absent.
        /// </summary>
        private bool ShouldShowFirewallPage()
        {
            var firewallIsEnabled = windowsFirewallWrapper.IsEnabled();
            var firewallRuleIsSet = windowsFirewallWrapper.IsPortAllowedForUdp(executableProvider.FilePath, 0);
            // Despite its name, this variable holds FirewallPageShown, not the language key.
            var selectLanguageShown = registryService.ReadApplicationKey(RegistryKeyHelper.FirewallPageShown);

            // If a rule already exists, for example one added outside this application, the page
            // is never shown. The key is written only while the firewall is enabled, so a disabled
            // firewall gets the check again on the next start.
            if (firewallRuleIsSet && selectLanguageShown == null)
            {
                if (firewallIsEnabled)
                {
                    registryService.WriteToApplicationKey(RegistryKeyHelper.FirewallPageShown, 1);
                }

                return false;
            }

            return firewallIsEnabled && !firewallRuleIsSet && selectLanguageShown == null;
        }

        /// <summary>
        /// This mirrors LicenseAgreementWizardPageViewModel.OnActivatedAsync. The two must agree,
        /// or the checker and the page will disagree about whether the licence is shown.
        /// </summary>
        private bool ShouldShowLicenseAgreementPage()
        {
            var lastShownHashObject = registryService.ReadApplicationKey(RegistryKeyHelper.LicenseAgreementShown);
            // If the licence file cannot be hashed, the page is suppressed rather than blocking
            // startup.
            if (!licenseAgreementHashProvider.TryGetHash(out var hash))
            {
                Track.Event(TelemetryCategory.ExceptionsApplication, TelemetryLabel.LicenseAgreementFileNotFound);
                return false;
            }

            // An int value is the older format of this key. It is migrated to the current hash
            // only when the current file matches a known hash. Any other file shows the page
            // again.
            if (lastShownHashObject is int)
            {
                // This is to handle migration to this new way of doing things. If we canÂ´t find a string, we will show our stored randomized int
                // Meaning: Repopulate all old (much smaller license file) to the new way of having an ASCII file for our license agreement.
                // We will have value or representation for all previous formats until they are outdated. Hence we remove the check for this when
                // we know we do no longer have any old int formats out there.
                if ((hash == HashWhenVersioningChanged1 || hash == HashWhenVersioningChanged2))
                {
                    // if the hash in our current version is part of our format changes, we repopulate the input to our string type.
                    registryService.WriteToApplicationKey(RegistryKeyHelper.LicenseAgreementShown, hash);
                    return false;
                }

                return true;
            }

            // A null key, or a value of any unexpected type, counts as "never accepted".
            if (!(lastShownHashObject is string lastShownHash))
            {
                return true;
            }

            // Could not find change in format, accept string without asking again.
            if (LicenseAgreementFormatChanges.Any(change => change.hashWhenCompanionWasUpdated == lastShownHash && change.lastKnownHashInTheOtherVersion == hash))
            {
                return false;
            }

            return lastShownHash != hash;
        }
    }
}
