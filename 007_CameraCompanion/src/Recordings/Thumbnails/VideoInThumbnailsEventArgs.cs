namespace CameraCompanion.Recordings.Thumbnails
{
    using System;

    /// <summary>
    /// A class representing an event's arguments.
    /// </summary>
    public class VideoInThumbnailsEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor for the <see cref="VideoInThumbnailsEventArgs"/> class.
        /// </summary>
        /// <param name="isShowingVideo">Value indicating whether video is showing.</param>
        public VideoInThumbnailsEventArgs(bool isShowingVideo)
        {
            // Carries whether the thumbnails are currently showing live video.
            IsShowingVideo = isShowingVideo;
        }

        /// <summary>
        /// Gets a value indicating whether video is showing.
        /// </summary>
        public bool IsShowingVideo { get; private set; }
    }
}
