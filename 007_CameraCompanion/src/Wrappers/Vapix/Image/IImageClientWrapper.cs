using CameraCompanion.Cameras;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Vapix;
using CameraCompanion.Media;

namespace CameraCompanion.Wrappers.Vapix.Image
{
    /// <summary>
    /// Contract for fetching JPEG snapshots, either from a camera or from one of its video sources.
    /// Resolution defaults to null and can be left out. Both overloads take the same overview flag,
    /// which falls back to the primary source when no overview source exists.
    /// </summary>
    public interface IImageClientWrapper
    {
        /// <summary>
        /// Gets JPEG image from camera
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="useOverview">If true JPEG image from overview video source is fetched (if such exists). Otherwise from device's primary video source.</param>
        /// <param name="ct"></param>
        /// <param name="resolution">Optional resolution</param>
        /// <returns>Image as byte array.</returns>
        Task<byte[]> GetSnapshotAsync(Camera camera, bool useOverview, CancellationToken ct, string resolution = null);

        /// <summary>
        /// Gets JPEG image from camera
        /// </summary>
        /// <param name="source"></param>
        /// <param name="useOverview">If true JPEG image from overview video source is fetched (if such exists). Otherwise from device's primary video source.</param>
        /// <param name="ct"></param>
        /// <param name="resolution">Optional resolution</param>
        /// <returns>Image as byte array.</returns>
        Task<byte[]> GetSnapshotAsync(VapixVideoSource source, bool useOverview, CancellationToken ct, string resolution = null);
    }
}
