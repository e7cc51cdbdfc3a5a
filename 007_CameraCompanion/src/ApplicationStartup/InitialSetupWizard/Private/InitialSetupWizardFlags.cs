/*
 * Holds one show-or-skip boolean per initial setup wizard page and exposes the four values as an
 * enumerable sequence.
 */
using System.Collections;
using System.Collections.Generic;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    internal class InitialSetupWizardFlags : IInitialSetupWizardFlags
    {
        /// <inheritdoc />
        public bool ShouldShowSelectLanguagePage { get; set; }

        /// <inheritdoc />
        public bool ShouldShowLicenseAgreementPage { get; set; }

        /// <inheritdoc />
        public bool ShouldShowTelemetryNotificationPage { get; set; }

        /// <inheritdoc />
        public bool ShouldShowFirewallPage { get; set; }

        /// <inheritdoc />
        public IEnumerator<bool> GetEnumerator()
        {
            // The sequence runs language, firewall, license, telemetry, which is not the property
            // declaration order, so anything pairing values with pages by position must follow
            // this order.
            yield return ShouldShowSelectLanguagePage;
            yield return ShouldShowFirewallPage;
            yield return ShouldShowLicenseAgreementPage;
            yield return ShouldShowTelemetryNotificationPage;
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Forwards to the generic iterator so both enumerators yield the same four values.
            return GetEnumerator();
        }
    }
}
