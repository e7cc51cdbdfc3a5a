/*
 * Immutable bundle of the camera, stream quality, view mode identifier and display flags that a
 * video control view model is made from; the constructor copies each argument unchanged into a
 * get-only property.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Media.StreamProfiles;

namespace CameraCompanion.Media.Video
{
    /// <summary>
    /// What a video control view model is made for: the camera, the stream quality, the view mode
    /// area and where the video is shown.
    /// </summary>
    internal class VideoControlViewModelParameters
    {
        /// <summary>
        /// Only the camera, quality, view mode identifier and linked flag must be passed; the PTZ,
        /// split, full screen and sequence flags are false when left out.
        /// </summary>
        public VideoControlViewModelParameters(
            Camera camera,
            StreamProfileQuality quality,
            string viewModeIdentifier,
            bool isViewModesLinked,
            bool hasPtzSupport = false,
            bool isInSplit = false,
            bool isInFullScreen = false,
            bool isInSequence = false)
        {
            this.Camera = camera;
            this.Quality = quality;
            this.ViewModeIdentifier = viewModeIdentifier;
            this.IsViewModesLinked = isViewModesLinked;
            this.HasPtzSupport = hasPtzSupport;
            this.IsInSplit = isInSplit;
            this.IsInFullScreen = isInFullScreen;
            this.IsInSequence = isInSequence;
        }

        public Camera Camera { get; }

        public StreamProfileQuality Quality { get; }

        /// <summary>
        /// Stored exactly as passed, with no check, so a caller's null or empty string reaches the
        /// view model as is.
        /// </summary>
        public string ViewModeIdentifier { get; }

        public bool IsViewModesLinked { get; }

        public bool HasPtzSupport { get; }

        public bool IsInSplit { get; }

        public bool IsInFullScreen { get; }

        public bool IsInSequence { get; }
    }
}
