/*
 * Builds one telemetry record for a finished onboarding and sends it as a local onboarding-time
 * event.
 */
using System;
using CameraCompanion.Telemetry;
using Common;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements
{
    internal static class OnboardingMeasureService
    {
        public static void SendTrackData(SerialNumber serialNumber, string modelName, string firmwareVersion, TimeSpan onboardingTime, int attempts)
        {
            // The chain collects the serial number through the anonymizing add, plus model name,
            // firmware version, elapsed time and attempt count, into one TrackData that is sent by
            // a single Track.Event call.
            var onboardingMeasurementData = TrackData
                .Create()
                .AnonymizeAndAddSerialNumber(serialNumber)
                .AddModelName(modelName)
                .AddOnboardingFirmwareVersion(firmwareVersion)
                .AddOnboardingTime(onboardingTime)
                .AddOnboardingAttempts(attempts);

            Track.Event(TelemetryCategory.Onboarding, TelemetryLabel.OnboardingTimeMeasuredLocal, onboardingMeasurementData);
        }
    }

}
