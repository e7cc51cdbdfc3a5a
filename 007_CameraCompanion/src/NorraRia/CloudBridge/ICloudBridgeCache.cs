using System.Collections.Concurrent;
using Common;
using Common.DependencyInjection;
using Common.Telemetry;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeCache
    {
        bool TryGet(SerialNumber serialNumber, out CloudBridgeDevice cloudBridgeDevice);
    }
}
