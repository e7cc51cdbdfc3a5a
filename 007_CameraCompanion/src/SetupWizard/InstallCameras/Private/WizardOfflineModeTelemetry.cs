/*
 * Sends one telemetry event recording whether offline mode was enabled for a site and whether its
 * configuration succeeded. The event carries the wizard as its location and is filed under the UI
 * category.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.OfflineMode.Telemetry;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private;

internal static class WizardOfflineModeTelemetry
{
    private const string CreateSiteAddDeviceWizard = "Wizard";

    public static void SendTrackData(string siteId, bool enabled, bool configurationSucceeded)
    {
        // A null, empty or whitespace site id is rejected before any event is built.
        Parameter.RequiresNotNullOrWhiteSpace(siteId, nameof(siteId));

        var trackData = TrackData.Create()
            .AddSiteId(siteId)
            .AddOfflineMode(enabled)
            .AddLocation(CreateSiteAddDeviceWizard)
            .AddConfigurationSucceeded(configurationSucceeded);

        Track.Event(TelemetryCategory.UI, TelemetryLabel.IneligibleCamerasDialog, trackData);
    }
}
