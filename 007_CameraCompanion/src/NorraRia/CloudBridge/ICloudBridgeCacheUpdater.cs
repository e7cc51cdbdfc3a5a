using System.Collections.Concurrent;
using NorraRia.CloudBridge;
using global::Common;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace CameraCompanion.NorraRia.CloudBridge
{
    internal interface ICloudBridgeCacheUpdater
    {
        void Add(CloudBridgeDevice device);

        void Remove(SerialNumber serialNumber);

        void Clear();
    }
}
