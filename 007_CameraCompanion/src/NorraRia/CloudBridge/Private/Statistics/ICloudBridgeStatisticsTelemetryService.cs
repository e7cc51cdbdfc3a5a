/*
 * Sends telemetry for one CloudBridgeDevice; the call is synchronous and returns nothing that
 * reports success or failure.
 */
using CameraCompanion.NorraRia.CloudBridge;

namespace CameraCompanion.NorraRia.CloudBridge.Private.Statistics
{
    /// <summary>
    /// Implemented by CloudBridgeStatisticsTelemetryService.
    /// </summary>
    internal interface ICloudBridgeStatisticsTelemetryService
    {
        void SendTelemetry(CloudBridgeDevice cloudBridgeDevice);
    }
}
