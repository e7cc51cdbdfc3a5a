/*
 * Stores the video control chosen for mirroring in the VideoMirrorControlViewModel it was
 * constructed with, so callers of SetVideoControlToMirror change that view model's
 * VideoControlMirror; passing null clears the mirrored control.
 */
using Telvonex.Core.DependencyInjection;
using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.Mirroring.Private
{
    [SingleInstance]
    internal class MirrorVisualService : IMirrorVisualService
    {
        private readonly VideoMirrorControlViewModel videoMirrorControlViewModel;

        public MirrorVisualService(VideoMirrorControlViewModel videoMirrorControlViewModel)
        {
            this.videoMirrorControlViewModel = videoMirrorControlViewModel;
        }

        public void SetVideoControlToMirror(VideoControl newVideoControlToMirror)
        {
            this.videoMirrorControlViewModel.VideoControlMirror = newVideoControlToMirror;
        }
    }
}
