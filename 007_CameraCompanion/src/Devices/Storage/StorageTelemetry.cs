/*
 * Sends one configuration telemetry event describing the outcome of a storage dialog change.
 */
namespace CameraCompanion.Devices.Storage
{
    using CameraCompanion.Telemetry;
    using global::Common;
    using global::Common.Telemetry;

    internal static class StorageTelemetry
    {
        public const string ModelUnknown = "Unknown";

        public static void SendStorageChangedByStorageDialogTelemetry(
            bool isStorageChanged, bool isRetentionTimeChanged, bool isConfigurationSuccessful, string cameraModel, string cameraSerialNumber, uint videoSourceIndex, string nvrModel = null, string nvrSerialNumber = null)
        {
            // The camera serial number string is converted to SerialNumber and anonymized together
            // with the video source index, so cameras on one device stay distinct.
            var trackData = TrackData.Create()
                .Add("StorageChanged", isStorageChanged)
                .Add("RetentionTimeChanged", isRetentionTimeChanged)
                .Add("ConfigurationSucceeded", isConfigurationSuccessful)
                .Add("CameraModel", cameraModel)
                .AnonymizeAndAddCameraId((SerialNumber)cameraSerialNumber, videoSourceIndex);

            // Recorder model and serial number are optional: each field is added only when it is
            // non-null, and either can appear without the other.
            if (nvrModel != null)
            {
                trackData.Add("RecorderModel", nvrModel);
            }

            if (nvrSerialNumber != null)
            {
                // The recorder serial number is anonymized before it is attached.
                trackData.AnonymizeAndAddStorageSerialNumber((SerialNumber)nvrSerialNumber);
            }

            Track.Event(TelemetryCategory.Configuration, TelemetryLabel.StorageChangedByStorageDialog, trackData);
        }
    }
}
