using System;

namespace CameraCompanion.Recordings.Thumbnails
{
    /// <summary>Service for Recordings Client Settings Thumbnails tab (VideoInThumbnails).</summary>
    public interface IThumbnailDisplayService
    {
        /// <summary>When <see cref="ShowVideoInThumbnails"/> changes, this event is triggered.</summary>
        event EventHandler<VideoInThumbnailsEventArgs> VideoInThumbnailsChanged;

        /// <summary> Show or hide video instead of images in RVP stations. </summary>
        bool ShowVideoInThumbnails { get; set; }
    }
}
