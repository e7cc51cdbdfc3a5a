/*
 * Reads DeviceAttributes from an NVR Device; same shape as the camera retriever, cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Attributes.Private
{
    internal interface INvrAttributeRetriever
    {
        Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct);
    }
}
