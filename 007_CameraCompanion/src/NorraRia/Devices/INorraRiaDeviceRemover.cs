/*
 * Removes devices, either every device in a folder or one device together with its agent; each
 * call returns a bool.
 */
using System.Threading;
using System.Threading.Tasks;
using Common;

namespace CameraCompanion.NorraRia.Devices
{
    /// <summary>
    /// <see cref="INorraRiaDeviceRemover"/>
    /// </summary>
    internal interface INorraRiaDeviceRemover
    {
        Task<bool> RemoveAllDevicesInSiteAsync(string folderId, CancellationToken ct);

        Task<bool> RemoveDeviceAndAgentAsync(SerialNumber serialNumber, string agentId, CancellationToken ct);
    }
}
