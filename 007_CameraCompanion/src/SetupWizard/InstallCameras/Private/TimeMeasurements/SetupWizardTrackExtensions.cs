/*
 * Fluent TrackData extensions that record setup-wizard step durations and the firmware version
 * under fixed keys, with each duration stored as TimeSpan.TotalMilliseconds. The per-source steps
 * (audio, stream profile, storage and overlay) append "-" and the video source index to the key.
 * This lets several sources of one camera be recorded in the same TrackData under separate keys.
 * Each method returns the result of Add so calls can be chained.
 */
using System;
using Common.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.TimeMeasurements
{
    internal static class SetupWizardTrackExtensions
    {
        /// <summary>
        /// The key string is "TiltOrientation", which differs from the constant's name; telemetry
        /// consumers see the string, not the name.
        /// </summary>
        private const string TiltInstallation = "TiltOrientation";
        private const string AddVideoSourceCountInstallation = "AddVideoSourceCountInstallation";
        private const string VerifiedDeviceConnectivityTime = "VerifiedDeviceConnectivityTime";
        private const string SetHdmiCaptureMode = "SetHdmiCaptureMode";
        private const string FrequencyInstallation = "FrequencyInstallation";
        /// <summary>
        /// The key sent is "InitialWebGuiParameterInstallation", longer than the constant's name.
        /// </summary>
        private const string InitialWebGuiInstallation = "InitialWebGuiParameterInstallation";
        private const string AudioInstallation = "AudioInstallation";
        private const string AcapInstallation = "AcapInstallation";
        private const string StreamProfileInstallation = "StreamProfileInstallation";
        private const string StorageInstallation = "StorageInstallation";
        private const string SetupNotifications = "SetupNotifications";
        private const string TotalInstallationTime = "TotalInstallationTime";
        /// <summary>
        /// The same "FirmwareVersion" key string is also used by the onboarding extensions.
        /// </summary>
        private const string FirmwareVersion = "FirmwareVersion";
        private const string PtzInstallation = "PtzInstallation";
        private const string OverlayInstallationTime = "OverlayInstallationTime";

        public static TrackData AddVideoSourceCountInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(AddVideoSourceCountInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddTiltInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(TiltInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddVerifiedDeviceConnectivityTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(VerifiedDeviceConnectivityTime, time.TotalMilliseconds);
        }

        public static TrackData AddHdmiCaptureModeTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(SetHdmiCaptureMode, time.TotalMilliseconds);
        }

        public static TrackData AddFrequencyInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(FrequencyInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddInitialWebGuiInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(InitialWebGuiInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddAcapInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(AcapInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddAudioInstallationTime(this TrackData trackData, TimeSpan time,
            uint videoSourceIndex)
        {
            // For example, 2.5 seconds of audio setup on video source 1 is stored under
            // "AudioInstallation-1" with the value 2500.
            return trackData.Add($"{AudioInstallation}-{videoSourceIndex}", time.TotalMilliseconds);
        }

        public static TrackData AddStreamProfileInstallationTime(this TrackData trackData, TimeSpan time,
            uint videoSourceIndex)
        {
            return trackData.Add($"{StreamProfileInstallation}-{videoSourceIndex}", time.TotalMilliseconds);
        }

        public static TrackData AddStorageInstallationTime(this TrackData trackData, TimeSpan time,
            uint videoSourceIndex)
        {
            // Key becomes "StorageInstallation-" plus the index, so index 0 gives
            // "StorageInstallation-0".
            return trackData.Add($"{StorageInstallation}-{videoSourceIndex}", time.TotalMilliseconds);
        }

        public static TrackData AddSetupNotificationsTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(SetupNotifications, time.TotalMilliseconds);
        }

        public static TrackData AddTotalInstallationTime(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(TotalInstallationTime, time.TotalMilliseconds);
        }

        public static TrackData AddWizardFirmwareVersion(this TrackData trackData, string firmwareVersion)
        {
            return trackData.Add(FirmwareVersion, firmwareVersion);
        }

        /// <summary>
        /// Despite the name lacking "Time", this records a duration in milliseconds like the other
        /// methods.
        /// </summary>
        public static TrackData AddPtzInstallation(this TrackData trackData, TimeSpan time)
        {
            return trackData.Add(PtzInstallation, time.TotalMilliseconds);
        }

        public static TrackData AddOverlayInstallationTime(this TrackData trackData, TimeSpan time, uint videoSourceIndex)
        {
            // Key becomes "OverlayInstallationTime-" plus the index; for example, 0.75 seconds on
            // source 2 gives "OverlayInstallationTime-2" with the value 750.
            return trackData.Add($"{OverlayInstallationTime}-{videoSourceIndex}", time.TotalMilliseconds);
        }
    }
}
