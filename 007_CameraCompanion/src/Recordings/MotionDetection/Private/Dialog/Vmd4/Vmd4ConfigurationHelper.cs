/*
 * Turns a Vmd4Configuration into a Vmd4Profile. The include polygon becomes a single trigger. The
 * short-lived, small and swaying object settings become filters, and so does each exclude polygon
 * that has at least three points. BuildDefaultVapixVmd4Configuration pairs a
 * Vmd4CameraConfiguration, created with true and a mapped profile index, with a profile built from
 * DefaultVmd4Configuration. Points are passed on as X-then-Y number pairs. Malformed polygons only
 * produce a log warning; nothing here throws.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.Vmd;
    using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;
    using Vmd4Configuration = CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4.Vmd4Configuration;

    internal class Vmd4ConfigurationHelper
    {
        /// <summary>
        /// Passed as the last argument of every Vmd4Profile that BuildVmd4Profile creates.
        /// </summary>
        public const uint DefaultXInternalEventDuration = 30000000;

        /// <summary>
        /// A square centred on the origin with corners at ±0.97, used as the include area of
        /// DefaultVmd4Configuration.
        /// </summary>
        private static readonly IReadOnlyList<Point> DefaultDetectionArea = new List<Point>
        {
            new Point(0.97, 0.97),
            new Point(0.97, -0.97),
            new Point(-0.97, -0.97),
            new Point(-0.97, 0.97)
        };

        /// <summary>
        /// Built with DefaultDetectionArea and an empty exclude list. A profile made from it gets
        /// the three fixed filters and no excludeArea filter.
        /// </summary>
        public static readonly Vmd4Configuration DefaultVmd4Configuration = new Vmd4Configuration(
            DefaultDetectionArea,
            Enumerable.Empty<IReadOnlyList<Point>>().ToList(),
            2,
            5,
            10,
            5,
            true,
            true,
            true,
            0);

        /// <summary>
        /// Three 0.4 by 0.4 squares in a row on the horizontal centre line, spanning x from -0.8 to
        /// -0.4, from -0.2 to 0.2 and from 0.4 to 0.8.
        /// </summary>
        public static readonly IReadOnlyList<IReadOnlyList<Point>> DefaultExcludeAreas = new List<IReadOnlyList<Point>>
        {
            new List<Point>()
            {
                new Point(-0.2, 0.2),
                new Point(0.2, 0.2),
                new Point(0.2, -0.2),
                new Point(-0.2, -0.2)
            },
            new List<Point>()
            {
                new Point(-0.8, 0.2),
                new Point(-0.4, 0.2),
                new Point(-0.4, -0.2),
                new Point(-0.8, -0.2)
            },
            new List<Point>()
            {
                new Point(0.4, 0.2),
                new Point(0.8, 0.2),
                new Point(0.8, -0.2),
                new Point(0.4, -0.2)
            }
        };

        public static Vmd4Profile BuildVmd4Profile(
            int videoSourceIndex,
            Vmd4Configuration vmd4Configuration)
        {
            // The index fills both index arguments, and the name is formatted invariantly, so an
            // index of 1 gives "Profile 1".
            return new Vmd4Profile(
                FormattableString.Invariant($"Profile {videoSourceIndex}"),
                videoSourceIndex,
                videoSourceIndex,
                GetTriggers(vmd4Configuration),
                GetFilters(vmd4Configuration),
                DefaultXInternalEventDuration);
        }

        public static (Vmd4CameraConfiguration, Vmd4Profile) BuildDefaultVapixVmd4Configuration(int videoSourceIndex)
        {
            var vmdProfileIndex = VmdConfigurationHelper.GetVmdProfileIndex(videoSourceIndex);
            var configuration = new Vmd4CameraConfiguration(true, vmdProfileIndex);
            // The profile is built from the mapped profile index, not the raw video source index.
            // That way the camera configuration and the profile's name and indices all use the
            // same value.
            var profile = Vmd4ConfigurationHelper.BuildVmd4Profile(vmdProfileIndex, Vmd4ConfigurationHelper.DefaultVmd4Configuration);

            return (configuration, profile);
        }

        private static IList<Vmd4Trigger> GetTriggers(Vmd4Configuration configuration)
        {
            // A null area, or one with two or fewer points, only logs a warning. A trigger is
            // still returned, and it carries a null polygon when the area is null.
            if (configuration.DetectionArea == null
                || (configuration.DetectionArea.Count <= 2))
            {
                Log.Warn("Vmd configuration does not have a valid include area.");
            }

            // Each point is flattened into a two-element list of X then Y.
            IList<List<double>> polygon = configuration.DetectionArea?
                .Select(point => new List<double> { point.X, point.Y })
                .ToList();

            var includeArea = polygon;
            return new List<Vmd4Trigger>
            {
                new Vmd4Trigger("includeArea", includeArea)
            };
        }

        private static List<Vmd4Filter> GetFilters(Vmd4Configuration configuration)
        {
            // These three filters are always present in this order, whether enabled or not. The
            // small-object value is sent as width then height.
            var vmd4Filters = new List<Vmd4Filter>
            {
                // Filter default parameters.
                new Vmd4Filter(
                    "timeShortLivedLimit",
                    configuration.ShortLivedObjectsFilterEnabled,
                    configuration.ShortLivedObjectsTime),
                new Vmd4Filter(
                    "sizePercentage",
                    configuration.SmallObjectsFilterEnabled,
                    new[] { configuration.SmallObjectsWidth, configuration.SmallObjectsHeight }),
                new Vmd4Filter(
                    "distanceSwayingObject",
                    configuration.SwayingObjectsFilterEnabled,
                    configuration.SwayingObjectsDistance)
            };

            // When ExcludeAreas is null, only the three fixed filters are returned.
            if (configuration.ExcludeAreas != null)
            {
                var allMaskAreas = configuration.ExcludeAreas
                    .Select(polygon => polygon.Select(point => new List<double> { point.X, point.Y })
                        .ToList())
                    .ToList();

                // Filter out exclude polygons with less than 3 points.
                var maskAreas = allMaskAreas.Where(p => p.Count >= 3).ToList();
                // Except finds the dropped polygons because maskAreas holds the same list
                // instances. For example, areas of 4, 2 and 3 points lose the two-point one, log a
                // warning and add two excludeArea filters.
                if (allMaskAreas.Except(maskAreas).Any())
                {
                    Log.Warn($"Invalid exclude polygon(s) in VMD configuration. Only adding valid ones.");
                }

                // Exclude filters are always added enabled, after the three fixed ones.
                maskAreas.ForEach(p => vmd4Filters.Add(new Vmd4Filter("excludeArea", true, p)));
            }

            return vmd4Filters;
        }
    }
}
