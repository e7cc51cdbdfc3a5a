/*
 * Translates a VMD Lite configuration into the Vapix request model: one profile holding a boxed
 * include-area trigger plus filters, and one camera entry pointing at that profile. Areas are
 * lists of two corner points. The include area becomes the trigger, and the short-lived and
 * small-object settings become the first two filters. Each exclude area with exactly two points
 * becomes a further boxedExcludeArea filter. Malformed areas are logged, not rejected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Vmd;
using VmdLiteConfiguration = CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite.VmdLiteConfiguration;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite
{
    internal class VmdLiteConfigurationHelper
    {
        private const int MinimumNumberOfAreaPoints = 2;

        /// <summary>
        /// Two opposite corners, given in the form GetVmdLiteAreaAsRect reads, which negates Y. The
        /// points (-0.97, 0.97) and (0.97, -0.97) become the rectangle (-0.97, -0.97, 1.94, 1.94).
        /// </summary>
        private static readonly IReadOnlyList<Point> DefaultDetectionArea = new List<Point>
        {
            new Point(-0.97, 0.97),
            new Point(0.97, -0.97)
        };

        /// <summary>
        /// The argument order follows the constructor call in VmdLiteRectangleHelper: short-lived
        /// time 1, small-object height 4 and width 4, both filters enabled, video source 0, and no
        /// exclude areas.
        /// </summary>
        public static readonly VmdLiteConfiguration DefaultVmdLiteConfiguration = new VmdLiteConfiguration(
            DefaultDetectionArea,
            Enumerable.Empty<IReadOnlyList<Point>>().ToList(),
            1,
            4,
            4,
            true,
            true,
            0);

        /// <summary>
        /// Three 0.4 by 0.4 squares in one row, already in Rect form, with the top at -0.2 and left
        /// edges at -0.8, -0.2 and 0.4.
        /// </summary>
        public static readonly IReadOnlyList<Rect> DefaultExcludeAreas = new List<Rect>
        {
            new Rect(-0.2, -0.2, 0.4, 0.4),
            new Rect(-0.8, -0.2, 0.4, 0.4),
            new Rect(0.4, -0.2, 0.4, 0.4)
        };

        public static Telvonex.Vapix.Vmd.VmdLiteConfiguration BuildDefaultVapixVmdLiteConfiguration(int videoSourceIndex)
        {
            return BuildVapixVmdLiteConfiguration(DefaultVmdLiteConfiguration, videoSourceIndex);
        }

        public static Telvonex.Vapix.Vmd.VmdLiteConfiguration BuildVapixVmdLiteConfiguration(
            VmdLiteConfiguration vmdLiteConfiguration,
            int videoSourceIndex)
        {
            // The profile and the camera entry both use this index, which ties the camera to the
            // single profile built below.
            var profileIndex = VmdConfigurationHelper.GetVmdProfileIndex(videoSourceIndex);

            var profiles = new List<Vmd4Profile>
            {
                BuildVmdLiteProfile(profileIndex, vmdLiteConfiguration)
            };

            var cameras = new List<Vmd4CameraConfiguration>
            {
                new Vmd4CameraConfiguration(true, profileIndex, 0)
            };

            return new Telvonex.Vapix.Vmd.VmdLiteConfiguration(cameras, profiles);
        }

        private static Vmd4Profile BuildVmdLiteProfile(
            int index,
            VmdLiteConfiguration vmd4Configuration)
        {
            return new Vmd4Profile(
                FormattableString.Invariant($"Profile {index}"),
                index,
                index,
                GetTriggers(vmd4Configuration),
                GetFilters(vmd4Configuration));
        }

        private static IList<Vmd4Trigger> GetTriggers(VmdLiteConfiguration configuration)
        {
            // Any count other than two is only logged; the trigger is still built from whatever
            // points are present.
            if (configuration.DetectionArea.Count != MinimumNumberOfAreaPoints)
            {
                var points = new StringBuilder();
                foreach (var point in configuration.DetectionArea)
                {
                    points.Append(point);
                }

                Log.Warn($"VMD Lite configuration does not have a valid include area: {points}");
            }

            // Each point is sent as an [X, Y] pair of doubles.
            var includeAreaPoints = configuration.DetectionArea?
                .Select(point => new List<double> { point.X, point.Y })
                .ToList();

            return new List<Vmd4Trigger>
            {
                new Vmd4Trigger("boxedIncludeArea", includeAreaPoints)
            };
        }

        private static List<Vmd4Filter> GetFilters(VmdLiteConfiguration configuration)
        {
            var shortTimeFilter = new Vmd4Filter(
                "timeShortLivedLimit",
                configuration.ShortLivedObjectsFilterEnabled,
                configuration.ShortLivedObjectsTime);

            var smallObjectFilter = new Vmd4Filter(
                "sizePercentage",
                configuration.SmallObjectsFilterEnabled,
                new List<int>
                {
                    configuration.SmallObjectsWidth,
                    configuration.SmallObjectsHeight
                });

            var vmdLiteFilters = new List<Vmd4Filter>
            {
                shortTimeFilter,
                smallObjectFilter
            };

            if (configuration.ExcludeAreas != null)
            {
                var excludeAreas = configuration.ExcludeAreas.Select(
                    coordinates =>
                        coordinates.Select(point => new List<double>
                        {
                            point.X,
                            point.Y
                        }).ToList()).ToList();

                // Keep only the areas that are correctly specified
                var validAreaFilter = (from excludeArea in excludeAreas
                    where excludeArea.Count == MinimumNumberOfAreaPoints
                    select excludeArea).ToList();

                // excludeAreas and validAreaFilter hold the same list instances, so Except leaves
                // exactly the dropped areas. For example, with three areas where one has three
                // points, this warns once, and two exclude filters follow the two fixed ones.
                if (excludeAreas.Except(validAreaFilter).Any())
                {
                    Log.Warn($"Invalid exclude coordinate(s) in VMD Lite configuration");
                }

                // Exclude filters are always enabled, and they keep the input order after the two
                // fixed filters.
                validAreaFilter.ForEach(p => vmdLiteFilters.Add(new Vmd4Filter(
                    "boxedExcludeArea",
                    true,
                    p)));
            }

            return vmdLiteFilters;
        }
    }
}
