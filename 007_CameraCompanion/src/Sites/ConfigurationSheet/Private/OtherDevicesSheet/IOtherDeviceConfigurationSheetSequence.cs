/*
 * Reads OtherDeviceConfigurationData from a Device asynchronously and cancellably; it takes a
 * plain Device rather than a Camera.
 */
using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;
using CameraCompanion.Devices;

namespace CameraCompanion.Sites.ConfigurationSheet.Private.OtherDevicesSheet
{
    interface IOtherDeviceConfigurationSheetSequence
    {
        Task<OtherDeviceConfigurationData> GetConfigurationDataAsync(Device device, CancellationToken ct);
    }
}
