/*
 * Fetches still images from cameras, either as a stream or decoded into a bitmap. Options select a
 * desired resolution, the overview source or a forced snapshot.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using CameraCompanion.Media.StreamProfiles.Resolutions;
using Telvonex.Vapix;

namespace CameraCompanion.Cameras.CameraSnapshot
{
    internal interface ISnapshotService
    {
        Task<BitmapImage> TryGetSnapshotAsBitmapAsync(Camera camera, CancellationToken cancellationToken, Resolution? desiredResolution = default, bool useOverview = false, bool forceSnapshot = false);

        Task<Stream> GetSnapshotAsync(Camera camera, CancellationToken ct, Resolution? desiredResolution = default, bool useOverview = false, bool forceSnapshot = false);

        Task<Stream> GetSnapshotAsync(VapixVideoSource videoSource, CancellationToken ct, Resolution? desiredResolution = default, bool useOverview = false, bool forceSnapshot = false);

        /// <summary>
        /// Takes only the camera and an optional token, with none of the resolution or source
        /// options of the other calls.
        /// </summary>
        Task<Stream> GetHighProfileSnapshotAsync(Camera camera, CancellationToken ct = default);
    }
}
