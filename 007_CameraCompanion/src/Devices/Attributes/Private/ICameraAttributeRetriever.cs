/*
 * Reads DeviceAttributes from a camera Device; same shape as the NVR retriever, cancellable.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Devices;

namespace CameraCompanion.Devices.Attributes.Private
{
    internal interface ICameraAttributeRetriever
    {
        Task<DeviceAttributes> GetAsync(Device device, CancellationToken ct);
    }
}
