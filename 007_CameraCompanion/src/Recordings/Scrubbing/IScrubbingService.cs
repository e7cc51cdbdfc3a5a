using System.Threading;
using System.Threading.Tasks;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.Scrubbing
{
    /// <summary>
    /// Fetches one frame from a recording, identified by camera, recording id and disk id, at the
    /// given timestamp. The Try prefix suggests it may fail without throwing.
    /// </summary>
    internal interface IScrubbingService
    {
        /// <summary>
        /// Gets a frame from the recording from the specified position.
        /// </summary>
        /// <param name="camera">The <see cref="Camera"/> to playback from.</param>
        /// <param name="recordingId">The id of the recording to find the frame in.</param>
        /// <param name="diskId">The id of the disk to find the frame in.</param>
        /// <param name="timestamp">Position from which to read the frame.</param>
        /// <param name="ct"><see cref="CancellationToken"/>.</param>
        Task<System.Drawing.Bitmap> TryGetBitmapAsync(
            Camera camera,
            string recordingId,
            string diskId,
            System.DateTime timestamp,
            CancellationToken ct);
    }
}
