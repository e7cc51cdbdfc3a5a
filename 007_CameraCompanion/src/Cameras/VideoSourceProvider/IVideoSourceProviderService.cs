using CameraCompanion.Devices;
using Common;
using System.Threading;
using System.Threading.Tasks;

namespace CameraCompanion.Cameras.VideoSourceProvider
{
    /// <summary>
    /// Maps a device to the device that provides its RTSP video stream.
    /// </summary>
    public interface IVideoSourceProviderService
    {
        /// <summary>
        /// Gets the RtspStreamingServiceProvider Serial number for the
        /// device.
        /// </summary>
        /// <param name="serialNumber">Device serial number.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>RtspStreamingServiceProvider SN or default value.</returns>
        Task<SerialNumber> GetAsync(SerialNumber serialNumber, CancellationToken ct);

        /// <summary>
        /// Gets the RtspStreamingServiceProvider Device for the Serial number.
        /// </summary>
        /// <param name="serialNumber">Device serial number.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>RtspStreamingServiceProvider Device or null.</returns>
        Task<Device> GetDeviceAsync(SerialNumber serialNumber, CancellationToken ct);

        /// <summary>
        /// Sets the RtspStreamingServiceProvider device serial number.
        /// If null is used as the vspSerialNumber the record for vsp will be
        /// removed.
        /// </summary>
        /// <param name="serialNumber">Device serial number.</param>
        /// <param name="vspSerialNumber">Video Source Provider serial number.</param>
        /// <param name="ct">Cancellation token.</param>
        /// <returns>True if successfully persisted or removed - false otherwise.</returns>
        Task<bool> AddOrUpdateAsync(SerialNumber serialNumber, SerialNumber vspSerialNumber,
            CancellationToken ct);
    }
}
