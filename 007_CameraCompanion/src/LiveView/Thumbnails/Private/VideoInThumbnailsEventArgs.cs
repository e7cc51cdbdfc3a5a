/*
 * Carries the new show-video-in-thumbnails value to handlers of the ThumbnailDisplayService change
 * event.
 */
using System;

namespace CameraCompanion.LiveView.Thumbnails.Private
{
    internal class VideoInThumbnailsEventArgs : EventArgs
    {
        public VideoInThumbnailsEventArgs(bool showVideo)
        {
            this.ShowVideo = showVideo;
        }

        public bool ShowVideo { get; }
    }
}
