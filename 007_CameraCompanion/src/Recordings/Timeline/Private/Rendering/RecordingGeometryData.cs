/*
 * Holds the outline of one recording's rectangle on the timeline, precomputed from its x position,
 * width and height, together with its category for choosing a color.
 */
using System.Collections.Generic;
using System.Windows;
using Telvonex.Core.Contracts;

namespace CameraCompanion.Recordings.Timeline.Private.Rendering
{
    internal class RecordingGeometryData
    {
        public RecordingGeometryData(double start, double length, double height, RecordingCategory recordingCategory)
        {
            Parameter.Requires(start >= 0, "start must not be negative");
            Parameter.Requires(length > 0, "length must be positive");
            Parameter.Requires(height > 0, "height must be positive");
            RecordingCategory = recordingCategory;

            // With start 3, length 5 and height 12, the figure starts at (3,0) and the polyline
            // runs through (3,12), (8,12) and (8,0); closing it returns to (3,0).
            double right = start + length;
            StartPoint = new Point(start, 0);
            TopRight = new Point(right, height);
            BottomRight = new Point(right, 0);
            Polyline = new[] {new Point(start, height), TopRight, BottomRight};
        }

        public Point StartPoint { get; private set; }

        public Point TopRight { get; private set; }

        public Point BottomRight { get; private set; }

        public IEnumerable<Point> Polyline { get; private set; }

        public RecordingCategory RecordingCategory { get; private set; }
    }
}
