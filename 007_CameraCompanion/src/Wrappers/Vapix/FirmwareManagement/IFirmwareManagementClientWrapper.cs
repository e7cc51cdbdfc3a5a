/*
 * Reads a Device's firmware management status, commits the current firmware, and purges the
 * previous firmware, each as a cancellable asynchronous call.
 */
namespace CameraCompanion.Wrappers.Vapix.FirmwareManagement
{
    using Telvonex.Vapix.FirmwareManagement;
    using CameraCompanion.Devices;
    using System.Threading;
    using System.Threading.Tasks;

    internal interface IFirmwareManagementClientWrapper
    {
        Task PurgePreviousFirmwareAsync(Device device, CancellationToken ct);

        Task<FirmwareManagementStatus> GetFirmwareStatusAsync(Device device, CancellationToken ct);

        Task CommitCurrentFirmwareAsync(Device device, CancellationToken ct);
    }
}
