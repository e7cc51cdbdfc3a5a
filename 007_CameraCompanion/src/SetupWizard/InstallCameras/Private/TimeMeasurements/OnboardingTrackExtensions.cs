/*
 * Fluent TrackData extensions that add onboarding measurements under fixed key names, each
 * returning the result of Add so calls can be chained.
 */
using System;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements
{
    internal static class OnboardingTrackExtensions
    {
        private const string OnboardingTime = "OnboardingTime";
        private const string ModelName = "ModelName";
        private const string FirmwareVersion = "FirmwareVersion";
        private const string Attempts = "Attempts";

        public static TrackData AddOnboardingTime(this TrackData trackData, TimeSpan onboardTime)
        {
            // The duration is stored as TotalMilliseconds, a fractional number, so a 1.5-second
            // onboarding is recorded as 1500.
            return trackData.Add(OnboardingTime, onboardTime.TotalMilliseconds);
        }

        public static TrackData AddOnboardingAttempts(this TrackData trackData, int attempts)
        {
            return trackData.Add(Attempts, attempts);
        }

        public static TrackData AddModelName(this TrackData trackData, string modelName)
        {
            return trackData.Add(ModelName, modelName);
        }

        public static TrackData AddOnboardingFirmwareVersion(this TrackData trackData, string firmwareVersion)
        {
            return trackData.Add(FirmwareVersion, firmwareVersion);
        }
    }
}
