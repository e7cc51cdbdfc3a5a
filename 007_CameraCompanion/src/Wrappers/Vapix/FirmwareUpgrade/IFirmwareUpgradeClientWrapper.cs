/*
 * Starts a firmware upgrade on a Device from a Stream and returns a bool; the timeout is optional
 * and defaults to null.
 */
namespace CameraCompanion.Wrappers.Vapix.FirmwareUpgrade
{
    using CameraCompanion.Devices;
    using System;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public interface IFirmwareUpgradeClientWrapper
    {
        Task<bool> StartFirmwareUpgradeAsync(Device device, Stream firmware, CancellationToken ct, TimeSpan? timeout = null);
    }
}
