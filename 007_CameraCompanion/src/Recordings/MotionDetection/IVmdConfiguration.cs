/*
 * Describes one motion detection configuration: toggleable, tunable filters for short-lived and
 * small objects, plus a read-only video source, detection area and excluded areas.
 */
using System.Collections.Generic;
using System.Windows;

namespace CameraCompanion.Recordings.MotionDetection
{
    internal interface IVmdConfiguration
    {
        int ShortLivedObjectsTime { get; set; }

        int SmallObjectsHeight { get; set; }

        int SmallObjectsWidth { get; set; }

        bool ShortLivedObjectsFilterEnabled { get; set; }

        bool SmallObjectsFilterEnabled { get; set; }

        int VideoSourceIndex { get; }

        IReadOnlyList<Point> DetectionArea { get; }

        IReadOnlyList<IReadOnlyList<Point>> ExcludeAreas { get; }
    }
}
