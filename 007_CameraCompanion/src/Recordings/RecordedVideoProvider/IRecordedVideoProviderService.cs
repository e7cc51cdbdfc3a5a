using System.Threading;
using System.Threading.Tasks;
using Common;
using CameraCompanion.Devices;

namespace CameraCompanion.Recordings.RecordedVideoProvider
{
    /// <summary>
    /// To configure and get video providers for devices in <see cref="ISiteSessionService"/>.
    /// </summary>
    public interface IRecordedVideoProviderService
    {
        /// <summary>
        /// Get the serial number for the RVP provider for given device serial number.
        /// </summary>
        /// <param name="serialNumber">Serial number of device to get RVP from.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns><see cref="SerialNumber"/> for the RVP device.</returns>
        Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct);

        /// <summary>
        /// Get the RVP device.
        /// </summary>
        /// <param name="serialNumber">Serial number of device to get RVP from.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns><see cref="Device"/>.</returns>
        Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct);

        /// <summary>
        /// Add or update the RVP device for the given serial number.
        /// </summary>
        /// <param name="serialNumber">Serial number of device uses this RVP.</param>
        /// <param name="rvpSerialNumber">The devices serial number of the RVP - RVP device.</param>
        /// <param name="ct">Cancellation Token.</param>
        /// <returns><see langword="true"/> if settings when applied to device.</returns>
        Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber rvpSerialNumber, CancellationToken ct);
    }
}
