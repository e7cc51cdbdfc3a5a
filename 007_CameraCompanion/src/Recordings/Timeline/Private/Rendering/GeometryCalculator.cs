/*
 * Maps recording clips to pixel rectangles on a timeline image by scaling the part of each clip
 * that lies inside the interval to the image width.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.Contracts;
using CameraCompanion.Recordings.Playback.Scheduling;
using Common.System;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    internal class GeometryCalculator : IGeometryCalculator
    {
        private const int MinRecordingWidth = 1;

        /// <param name="recordings">must not be null</param>
        /// <param name="interval">must not be null</param>
        /// <param name="imageWidth">width of the timeline in pixels</param>
        /// <param name="imageHeight">height of the timeline</param>
        public IEnumerable<RecordingGeometryData> CalculateGeometryData(IList<RecordingClip> recordings, DateTimeInterval interval, double imageWidth, double imageHeight)
        {
            Parameter.RequiresNotNull(recordings);
            Parameter.RequiresNotNull(interval);
            Parameter.Requires(imageWidth > 0d);
            Parameter.Requires(imageHeight > 0d);

            // Pixels per second: a 600-pixel image over a 60-second interval gives 10.
            double timeScale = imageWidth / (interval.End - interval.Start).TotalSeconds;
            DateTime previousEnd = interval.End;

            // Select is deferred, so clips are measured only when the result is enumerated; every
            // clip is clipped against the interval end.
            return recordings.Select(recording =>
                CalculateGeometryData(interval, timeScale, previousEnd, recording, imageHeight));
        }

        private static RecordingGeometryData CalculateGeometryData(DateTimeInterval interval, double timeScale,
            DateTime end, RecordingClip recording, double imageHeight)
        {
            // Clamping to the interval: at 10 px/s, a clip running from 10 s before the start to 5
            // s after it gets x = 0 and length 50.
            DateTime start = Compare.Max(interval.Start, recording.ClipStartTime);
            end = Compare.Min(end, recording.ClipStopTime);

            double x = (start - interval.Start).TotalSeconds * timeScale;
            // Short clips keep at least one pixel, and Ceiling rounds the width up, so a 0.02 s
            // clip at 10 px/s becomes 1 pixel wide.
            double length = Math.Max((end - start).TotalSeconds * timeScale, MinRecordingWidth);
            return new RecordingGeometryData(Math.Round(x), Math.Ceiling(length), imageHeight,
                recording.RecordingCategory);
        }
    }
}
