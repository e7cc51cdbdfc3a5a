using System.Windows;

namespace CameraCompanion.LiveView
{
    /// <summary>
    /// Service for determining whether a given size represents a corridor or panorama
    /// </summary>
    internal class ResolutionFormatLookup : IResolutionFormatLookup
    {
        private const double MinimumRatioToConsiderPanorama = 2d;

        /// <summary>
        /// Determines whether the size represents a corrido format, or a panorama depends on heights an width
        /// </summary>
        /// <remarks>
        /// Inspired by this discussion:
        /// https://stackoverflow.com/questions/15177412/determine-if-a-viewport-is-a-panorama-video-or-standard/15184664
        /// </remarks>
        /// <param name="resolution">The resolution to perform the check on</param>
        /// <returns>
        /// <see langword="true"/> if the size is either a corridor or panorama format
        /// </returns>
        public bool IsCorridorOrPanorama(Size resolution)
        {
            // An empty Size is rejected first, so the ratio test below never runs on it.
            return !resolution.IsEmpty && (IsResolutionInCorridorFormat(resolution) ||
                                           IsResolutionInPanoramaFormat(resolution));
        }

        private static bool IsResolutionInCorridorFormat(Size resolution)
        {
            // Taller than wide, e.g. 1080x1920, counts as corridor.
            return resolution.Height > resolution.Width;
        }

        private static bool IsResolutionInPanoramaFormat(Size resolution)
        {
            // Width at least twice the height counts as panorama: 3840x1080 gives about 3.56 and
            // qualifies, 1920x1080 gives about 1.78 and does not. A zero height with non-zero
            // width produces infinity, which qualifies.
            return resolution.Width / resolution.Height >= MinimumRatioToConsiderPanorama;
        }
    }
}
