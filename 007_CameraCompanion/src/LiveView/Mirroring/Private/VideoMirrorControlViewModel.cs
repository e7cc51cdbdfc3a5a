/*
 * Holds the single video control currently being mirrored, kept through the base class's Get and
 * Set helpers and written by MirrorVisualService.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using CameraCompanion.Media.Video;

namespace CameraCompanion.LiveView.Mirroring.Private
{
    [SingleInstance]
    internal class VideoMirrorControlViewModel : ViewModelBase
    {
        public VideoMirrorControlViewModel()
        {
        }

        public VideoControl VideoControlMirror
        {
            get => Get<VideoControl>();
            set => Set(value);
        }
    }
}
