using System.Collections.Generic;

namespace CameraCompanion.ApplicationStartup.InitialSetupWizard.Private
{
    /// <summary>
    /// Which pages of the first-time setup wizard are due; enumerates the flags in page order.
    /// </summary>
    internal interface IInitialSetupWizardFlags : IEnumerable<bool>
    {
        bool ShouldShowSelectLanguagePage { get; set; }

        bool ShouldShowLicenseAgreementPage { get; set; }

        bool ShouldShowTelemetryNotificationPage { get; set; }

        bool ShouldShowFirewallPage { get; set; }
    }
}
