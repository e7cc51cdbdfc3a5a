/*
 * Reduces a device's resolutions to a distinct list sorted by pixel count. The list is either
 * complete, or limited to the low resolutions plus the single largest one. A second entry point
 * splits resolutions by high or low quality. Duplicates are detected with Resolution equality,
 * which compares only width and height.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace CameraCompanion.Media.StreamProfiles.Resolutions.Private
{
    [SingleInstance]
    internal class ResolutionFilter : IResolutionFilter
    {
        /// <summary>
        /// Without limiting, the result is every distinct resolution sorted ascending. With
        /// limiting, for 320x240, 640x480 and 1920x1080 the result is 320x240, 640x480, 1920x1080:
        /// the first two are low, and the largest is appended. For 1280x720 and 1920x1080 the
        /// result is only 1920x1080.
        /// </summary>
        public IImmutableList<Resolution> FilterResolutions(IEnumerable<Resolution> resolutions, bool limitResolutions)
        {
            // Distinct keeps the first of each equal pair. If two entries share a size but differ
            // in forced quality or IsNative, the earlier one survives.
            var distinctResolutions = resolutions.Distinct().ToImmutableArray();
            if (!limitResolutions)
            {
                return distinctResolutions.OrderBy(resolution => resolution.PixelCount).ToImmutableArray();
            }

            // An empty input gives an empty result whether or not limiting is on.
            if (distinctResolutions.IsEmpty)
            {
                return distinctResolutions;
            }

            var filteredResolutions = FilterLowResolutions(distinctResolutions);
            // The input is non-empty here, since First needs at least one element.
            var highestResolution = GetHighestResolution(distinctResolutions);

            // If we can't find any resolution 'higher' than the low resolution limit, we add the one with the highest resolution to the list.
            if (!filteredResolutions.Contains(highestResolution))
            {
                // Contains uses width and height equality, so the largest resolution is never
                // listed twice.
                filteredResolutions = filteredResolutions.Add(highestResolution);
            }

            return filteredResolutions.OrderBy(resolution => resolution.PixelCount).ToImmutableArray();
        }

        /// <summary>
        /// No sorting is done here, so the input order is kept. A 0x0 or other non-positive-width
        /// resolution that is not forced is neither high nor low, so it is dropped by both cases.
        /// </summary>
        public IImmutableList<Resolution> FilterResolutionsByQuality(IEnumerable<Resolution> resolutions, StreamProfileQuality quality)
        {
            switch (quality)
            {
                case StreamProfileQuality.High:
                    return FilterHighResolutions(resolutions.Distinct());
                case StreamProfileQuality.Low:
                    return FilterLowResolutions(resolutions.Distinct());
                default:
                    throw new ArgumentOutOfRangeException(nameof(quality), quality, null);
            }
        }

        private static IImmutableList<Resolution> FilterLowResolutions(IEnumerable<Resolution> resolutions)
        {
            return resolutions.Where(resolution => resolution.IsLow).ToImmutableArray();
        }

        private static IImmutableList<Resolution> FilterHighResolutions(IEnumerable<Resolution> resolutions)
        {
            return resolutions.Where(resolution => resolution.IsHigh).ToImmutableArray();
        }

        /// <summary>
        /// OrderByDescending is stable, so when two sizes share the top pixel count, the earlier
        /// one in the list is returned.
        /// </summary>
        private static Resolution GetHighestResolution(IImmutableList<Resolution> resolutions)
        {
            return resolutions.OrderByDescending(r => r.PixelCount).First();
        }
    }
}
