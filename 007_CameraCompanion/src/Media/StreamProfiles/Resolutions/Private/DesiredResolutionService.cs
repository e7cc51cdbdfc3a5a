/*
 * Chooses one camera resolution to request. Unknown entries are dropped, entries matching the
 * target aspect ratio are preferred, and among the candidates the one whose pixel count is nearest
 * the target wins.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace CameraCompanion.Media.StreamProfiles.Resolutions.Private
{
    class DesiredResolutionService : IDesiredResolutionService
    {
        public Resolution CalculateBestResolution(
            IEnumerable<Resolution> cameraResolutions, 
            Resolution              targetResolution, 
            AspectRatio             desiredAspectRatio = new AspectRatio())
        {
            var resolutions = cameraResolutions != null ? cameraResolutions.ToImmutableArray() : ImmutableArray<Resolution>.Empty;
            Parameter.Requires(resolutions.Any());

            // Could contain unknown resolutions for custom settings.
            var knownResolutions = resolutions.Where(resolution => !resolution.IsUnknown).ToImmutableArray();
            if (knownResolutions.IsEmpty)
            {
                // If every entry is unknown there is nothing to compare, so the first supplied
                // entry is returned unchanged.
                return resolutions.First();
            }

            // A desired ratio overrides the target's own ratio, unless the desired ratio equals
            // Unknown.
            var targetAspectRatio = desiredAspectRatio == AspectRatio.Unknown
                ? targetResolution.AspectRatio
                : desiredAspectRatio;

            // Can be 'Unknown' when set from an unregistered resolution.  
            if (targetAspectRatio == AspectRatio.Unknown)
            {
                return TakeClosest(knownResolutions, targetResolution.PixelCount);
            }

            // Prefer resolutions with the target aspect ratio.  
            var aspectRatioResolutions = knownResolutions.Where(resolution => resolution.AspectRatio == targetAspectRatio).ToImmutableArray();
            return aspectRatioResolutions.Any() 
                ? TakeClosest(aspectRatioResolutions, targetResolution.PixelCount) 
                : TakeClosest(knownResolutions, targetResolution.PixelCount);
        }

        private static Resolution TakeClosest(IEnumerable<Resolution> resolutions, int desiredPixelCount)
        {
            // Aggregate folds the candidates pairwise and carries the winner forward. Callers only
            // pass non-empty sets, which matters because Aggregate throws on an empty sequence.
            return resolutions.Aggregate((r1, r2) => CompareResolution(r1, r2, desiredPixelCount));
        }

        private static Resolution CompareResolution(Resolution resolution1, Resolution resolution2, int desiredPixelCount)
        {
            int p1 = Math.Abs(resolution1.PixelCount - desiredPixelCount);
            int p2 = Math.Abs(resolution2.PixelCount - desiredPixelCount);

            // On a tie the later entry wins. For a target of 100 pixels, 90 followed by 110 (both
            // off by 10) yields 110.
            return p1 >= p2 ? resolution2 : resolution1;
        }
    }
}
