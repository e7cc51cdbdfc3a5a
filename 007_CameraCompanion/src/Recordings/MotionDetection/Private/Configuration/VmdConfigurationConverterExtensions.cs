/*
 * Converts camera motion-detection profiles, as read from a device, into the application's VMD 4
 * and VMD Lite configuration objects, and builds device-side configurations back from VMD 4
 * configurations. Reading first runs a verify step over the profile, logging a warning and
 * returning null if a required trigger or filter is missing, and then picks triggers and filters
 * out by their type strings. Filter data arrives as dynamic values, so small helpers coerce it
 * into integers, integer arrays or point lists. Writing gives each configuration a video source
 * number and pairs its profile with a camera entry for that source.
 */
namespace CameraCompanion.Recordings.MotionDetection.Private.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Telvonex.Core.Logging;
    using Telvonex.Vapix.Vmd;
    using Dialog.Vmd4;
    using Newtonsoft.Json.Linq;
    using Vmd4;
    using VmdLite;
    using Vmd4Configuration = Vmd4.Vmd4Configuration;
    using VmdLiteConfiguration = VmdLite.VmdLiteConfiguration;
    using VapixVmd4Configuration = Telvonex.Vapix.Vmd.Vmd4Configuration;

    internal static class VmdConfigurationConverterExtensions
    {
        public static Vmd4Configuration ToVmd4Configuration(this Vmd4Profile profile)
        {
            // The verify step uses SingleOrDefault, which throws if a required type appears twice.
            // When it returns true, each required trigger and filter is present exactly once, so
            // the Single calls below cannot fail.
            if (!VerifyVmd4Profile(profile))
            {
                Log.Warn($"Invalid VMD 4 configuration.");
                return null;
            }

            // Each data entry is indexed as a pair: element 0 becomes x and element 1 becomes y.
            var includeAreaPolygon = profile.Triggers
                .Single(t => t.Type == "includeArea")
                .Data
                .Select(point => new Point(point[0], point[1]))
                .ToList();

            var shortLivedLimitFilter = profile.Filters.Single(f => f.Type == "timeShortLivedLimit");
            var sizePercentageFilter = profile.Filters.Single(f => f.Type == "sizePercentage");
            var swayingObjectDistanceFilter = profile.Filters.Single(f => f.Type == "distanceSwayingObject");
            // Exclude areas are optional and may repeat, so Where is used here. A profile with
            // none yields an empty list.
            var excludeAreaFilters = profile.Filters.Where(f => f.Type == "excludeArea").ToList();
            // The array needs at least two elements, or the index access below throws. Element 1
            // is passed to the constructor ahead of element 0.
            int[] sizePercentages = GetIntegerArray(sizePercentageFilter.Data);

            return new Vmd4Configuration(
                includeAreaPolygon,
                excludeAreaFilters.Select(f => (List<Point>)GetPolygon(f.Data)).ToList(),
                GetInteger(shortLivedLimitFilter.Data, Vmd4ConfigurationHelper.DefaultVmd4Configuration.ShortLivedObjectsTime),
                sizePercentages[1],
                sizePercentages[0],
                GetInteger(swayingObjectDistanceFilter.Data, Vmd4ConfigurationHelper.DefaultVmd4Configuration.SwayingObjectsDistance),
                shortLivedLimitFilter.Active,
                sizePercentageFilter.Active,
                swayingObjectDistanceFilter.Active);
        }

        public static VmdLiteConfiguration ToVmdLiteConfiguration(this Vmd4Profile profile)
        {
            // Same flow as the VMD 4 reader, but it uses the boxed trigger and exclude types and
            // has no swaying-object filter.
            if (!VerifyVmdLiteProfile(profile))
            {
                Log.Warn($"Invalid VMD Lite configuration.");
                return null;
            }

            var includeAreaPolygon = profile.Triggers
                .Single(t => t.Type == "boxedIncludeArea")
                .Data
                .Select(point => new Point(point[0], point[1]))
                .ToList();

            var shortLivedLimitFilter = profile.Filters.Single(f => f.Type == "timeShortLivedLimit");
            var sizePercentageFilter = profile.Filters.Single(f => f.Type == "sizePercentage");
            var excludeAreaFilters = profile.Filters.Where(f => f.Type == "boxedExcludeArea").ToList();
            int[] sizePercentages = GetIntegerArray(sizePercentageFilter.Data);

            return new VmdLiteConfiguration(
                includeAreaPolygon,
                excludeAreaFilters.Select(f => (List<Point>)GetPolygon(f.Data)).ToList(),
                GetInteger(shortLivedLimitFilter.Data, Vmd4ConfigurationHelper.DefaultVmd4Configuration.ShortLivedObjectsTime),
                sizePercentages[1],
                sizePercentages[0],
                shortLivedLimitFilter.Active,
                sizePercentageFilter.Active);
        }

        /// <summary>
        /// Video sources are numbered from 1 in enumeration order, so three configurations yield
        /// profiles and camera entries for sources 1, 2 and 3. Count and ElementAt run again on
        /// each iteration.
        /// </summary>
        public static VapixVmd4Configuration ToVapixVmd4Configuration(this IEnumerable<Vmd4Configuration> configurations)
        {
            var profiles = new List<Vmd4Profile>();
            var cameras = new List<Vmd4CameraConfiguration>();

            for (var i = 0; i < configurations.Count(); i++)
            {
                var videoSource = i + 1;
                profiles.Add(Vmd4ConfigurationHelper.BuildVmd4Profile(videoSource, configurations.ElementAt(i)));
                cameras.Add(new Vmd4CameraConfiguration(true, videoSource, 0));
            }

            return new VapixVmd4Configuration(cameras, profiles);
        }

        /// <summary>
        /// Replaces a single video source's entries and keeps the rest. For example, with cameras 1
        /// and 2 and an index of 2, camera 1 is kept and a new camera 2 is appended. Cameras are
        /// matched on Id and profiles on Uid.
        /// </summary>
        public static VapixVmd4Configuration ToVapixVmd4Configuration(this Vmd4Configuration configuration, VapixVmd4Configuration currentConfiguration, int videoSourceIndex)
        {
            var profile = Vmd4ConfigurationHelper.BuildVmd4Profile(videoSourceIndex, configuration);
            var camera = new Vmd4CameraConfiguration(true, videoSourceIndex, 0);

            var cameras = currentConfiguration.Cameras
                .Where(config => config.Id != videoSourceIndex).ToList();

            var profiles = currentConfiguration.Profiles
                .Where(p => p.Uid != videoSourceIndex).ToList();

            // The new entries go at the end of the lists rather than at the removed entries'
            // positions.
            cameras.Add(camera);
            profiles.Add(profile);

            return new VapixVmd4Configuration(cameras, profiles);
        }

        private static bool VerifyVmd4Profile(Vmd4Profile profile)
        {
            // A null profile, or null trigger or filter collections, count as invalid rather than
            // throwing.
            if (profile?.Triggers == null || profile.Filters == null)
            {
                return false;
            }

            var includeAreaTrigger = profile.Triggers.SingleOrDefault(t => t.Type == "includeArea");
            var shortLivedLimitFilter = profile.Filters.SingleOrDefault(f => f.Type == "timeShortLivedLimit");
            var sizePercentageFilter = profile.Filters.SingleOrDefault(f => f.Type == "sizePercentage");
            var swayingObjectDistanceFilter = profile.Filters.SingleOrDefault(f => f.Type == "distanceSwayingObject");

            return !(includeAreaTrigger == null || shortLivedLimitFilter == null || sizePercentageFilter == null || swayingObjectDistanceFilter == null);
        }

        private static bool VerifyVmdLiteProfile(Vmd4Profile profile)
        {
            if (profile?.Triggers == null || profile.Filters == null)
            {
                return false;
            }

            var includeAreaTrigger = profile.Triggers.SingleOrDefault(t => t.Type == "boxedIncludeArea");
            var shortLivedLimitFilter = profile.Filters.SingleOrDefault(f => f.Type == "timeShortLivedLimit");
            var sizePercentageFilter = profile.Filters.SingleOrDefault(f => f.Type == "sizePercentage");

            return !(includeAreaTrigger == null || shortLivedLimitFilter == null || sizePercentageFilter == null);
        }

        /// <summary>
        /// The cast on a dynamic value is bound at run time. Only an ArgumentException leads to the
        /// fallback; any other exception passes to the caller.
        /// </summary>
        private static int GetInteger(dynamic dynamicObject, int fallbackValue)
        {
            try
            {
                return (int)dynamicObject;
            }
            catch (ArgumentException)
            {
                Log.Warn($"Incompatible number value {dynamicObject}. Using default value: {fallbackValue}.");
                return fallbackValue;
            }
        }

        private static int[] GetIntegerArray(dynamic dynamicObject)
        {
            // Three shapes are accepted: an int array is returned as is, a JArray is deserialized,
            // and a List is copied. Any other shape throws, which aborts the conversion.
            switch (dynamicObject)
            {
                case int[] _:
                    return dynamicObject;
                case JArray jarray:
                    return jarray?.ToObject<int[]>();
                case List<int> list:
                    return list.ToArray();
                default:
                    throw new ArgumentException(string.Format("Cannot parse the small objects value. Value: {0}", (object)dynamicObject));
            }
        }

        /// <summary>
        /// The data must be a JArray of coordinate arrays. Each one is read as floats, and its
        /// first two values become x and y, so an entry with fewer than two values throws.
        /// </summary>
        private static List<Point> GetPolygon(dynamic dynamicObject)
        {
            return ((JArray)dynamicObject)
                .ToObject<List<JArray>>()
                .Select(jarray => jarray.ToObject<float[]>())
                .Select(doubleArray => new Point(doubleArray[0], doubleArray[1]))
                .ToList();
        }
    }
}
