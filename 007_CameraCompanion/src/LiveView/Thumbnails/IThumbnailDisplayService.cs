/*
 * Setting for whether thumbnails show video, with an event for changes to it.
 */
using System;
using CameraCompanion.LiveView.Thumbnails.Private;

namespace CameraCompanion.LiveView.Thumbnails
{
    internal interface IThumbnailDisplayService
    {
        event EventHandler<VideoInThumbnailsEventArgs> VideoInThumbnailsChanged;

        bool ShowVideoInThumbnails { get; set; }
    }
}
