using CameraCompanion.Telemetry;
using Telvonex.Core.Logging;
using global::Common.Telemetry;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeStatisticsTelemetryService
    {
        void SendTelemetry(CloudBridgeDevice cloudBridgeDevice);
    }
}
