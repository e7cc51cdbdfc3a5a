/*
 * Exposes the persisted show-video-in-thumbnails setting and raises VideoInThumbnailsChanged when
 * it actually changes. Reads go straight to the setting, so there is no cached copy to fall out of
 * step.
 */
using System;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CameraCompanion.Recordings.Playback;

namespace CameraCompanion.LiveView.Thumbnails.Private
{
    [SingleInstance]
    internal class ThumbnailDisplayService : IThumbnailDisplayService
    {
        private readonly IShowVideoInThumbnailsSetting showVideoInThumbnailsSetting;

        public ThumbnailDisplayService(IShowVideoInThumbnailsSetting showVideoInThumbnailsSetting)
        {
            this.showVideoInThumbnailsSetting = showVideoInThumbnailsSetting;
        }

        public event EventHandler<VideoInThumbnailsEventArgs> VideoInThumbnailsChanged;

        public bool ShowVideoInThumbnails
        {
            get => this.showVideoInThumbnailsSetting.Value;
            set
            {
                // Writing the current value again does nothing: no log entry, no store and no
                // event. Changing false to true logs, stores true, then raises the event with
                // ShowVideo true.
                if (value != this.showVideoInThumbnailsSetting.Value)
                {
                    Log.Info("ControlEvent - Show video in thumbnails set to {0}", value);
                    this.showVideoInThumbnailsSetting.Value = value;
                    this.OnVideoInThumbnailsChanged(value);
                }
            }
        }

        private void OnVideoInThumbnailsChanged(bool isShowingVideo)
        {
            this.VideoInThumbnailsChanged?.Invoke(this, new VideoInThumbnailsEventArgs(isShowingVideo));
        }
    }
}
