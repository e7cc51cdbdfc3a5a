/*
 * Sends one telemetry event for a Cloud Bridge device under the Cloud Bridge category with the
 * client failure label. The event carries the anonymized serial number and the device's Cloud
 * Bridge data.
 */
namespace CameraCompanion.NorraRia.CloudBridge.Private.Statistics
{
    using CameraCompanion.Telemetry;
    using Telvonex.Core.Logging;
    using global::Common.Telemetry;
    using TelemetryLabel = global::Common.Telemetry.TelemetryLabel;

    internal class CloudBridgeStatisticsTelemetryService : ICloudBridgeStatisticsTelemetryService
    {
        public void SendTelemetry(CloudBridgeDevice cloudBridgeDevice)
        {
            Log.Debug($"Sending cloud bridge telemetry: {cloudBridgeDevice}");
            // The serial number goes in through AnonymizeAndAddSerialNumber rather than as the raw
            // value.
            var trackData = TrackData.Create()
                .AnonymizeAndAddSerialNumber(cloudBridgeDevice.SerialNumber)
                .AddCloudBridgeData(cloudBridgeDevice);

            Track.Event(TelemetryCategory.CloudBridge, TelemetryLabel.CloudBridgeClientFailure, trackData);
        }
    }
}
