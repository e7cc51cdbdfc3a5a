/*
 * Builds and sends one storage-installation event under the setup wizard telemetry category. The
 * event holds both result flags, the camera model name, and anonymized camera and storage
 * identifiers.
 */
using Common;
using Common.Telemetry;
using CameraCompanion.Telemetry;

namespace CameraCompanion.SetupWizard.InstallCameras.Private.Storage
{
    internal class TelemetryHelper
    {
        internal static void SendStorageInstallationTelemetry(bool successfulPreparation, bool successfulInstallation, string cameraName,
            string cameraSerialNumber, uint videoSourceIndex, string nvrName, string nvrSerialNumber)
        {
            var trackData = TrackData.Create()
                .Add("StoragePreparationResult", successfulPreparation)
                .Add("StorageInstallationResult", successfulInstallation)
                .Add("CameraModel", cameraName)
                .AnonymizeAndAddCameraId(cameraSerialNumber, videoSourceIndex)
                .AnonymizeAndAddStorageSerialNumber(nvrSerialNumber);
            // RecorderModel is added only when non-null, so storage without an NVR omits the key
            // entirely.
            if (nvrName != null)
            {
                trackData.Add("RecorderModel", nvrName);
            }
            Track.Event(TelemetryCategory.SetupWizard, TelemetryLabel.Installation_Storage, trackData);
        }
    }
}
