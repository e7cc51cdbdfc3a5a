using System.Collections.Generic;
using CameraCompanion.Recordings.Playback.Scheduling;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    /// <summary>
    /// Maps recording clips in the interval onto pixel rectangles that fit within imageWidth by
    /// imageHeight.
    /// </summary>
    internal interface IGeometryCalculator
    {
        /// <summary>
        /// Calculate rendering location for the recording rectangle timeline render.
        ///
        /// Converts the passed in geometry to GeometryData for rendering.
        /// </summary>
        /// <param name="recordings">Recordings.</param>
        /// <param name="interval">Timeline render <see cref="DateTimeInterval"/>.</param>
        /// <param name="imageWidth">Pixel width in which the timeline is rendered in.</param>
        /// <param name="imageHeight">Pixel height of rendering rectangle.</param>
        /// <returns>List of RecordingGeometryData to render.</returns>
        IEnumerable<RecordingGeometryData> CalculateGeometryData(
            IList<RecordingClip> recordings, DateTimeInterval interval, double imageWidth, double imageHeight);
    }
}
