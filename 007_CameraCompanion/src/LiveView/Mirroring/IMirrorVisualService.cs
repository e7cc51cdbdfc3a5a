using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.Mirroring
{
    internal interface IMirrorVisualService
    {
        void SetVideoControlToMirror(VideoControl newVideoControlToMirror);
    }
}
