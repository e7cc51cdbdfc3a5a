/*
 * Points the mirror visual at a new video control to mirror.
 */
using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.Mirroring
{
    /// <summary>
    /// Implemented by MirrorVisualService.
    /// </summary>
    internal interface IMirrorVisualService
    {
        void SetVideoControlToMirror(VideoControl newVideoControlToMirror);
    }
}
