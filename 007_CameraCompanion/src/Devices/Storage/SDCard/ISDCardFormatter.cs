using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.SDCard
{
    /// <summary>
    /// Encrypted SD cards are left out, so they are never formatted through this call.
    /// </summary>
    interface ISDCardFormatter
    {
        /// <summary>
        /// Formats the sdcard for camera. Does not pass encrypted sd cards.
        /// </summary>
        Task FormatSDCardAsync(CameraId cameraId, System.Threading.CancellationToken ct);
    }
}
