using System.Collections.Generic;
using System.Collections.Immutable;

namespace CameraCompanion.Media.StreamProfiles.Resolutions
{
    /// <summary>
    /// Contains methods for filtering resolutions and removing duplicate resolutions.
    /// </summary>
    public interface IResolutionFilter
    {
        /// <summary>
        /// Filters a collection of resolutions to remove resolutions that are too high or low to be useful.
        /// </summary>
        /// <param name="resolutions">The list of resolutions to filter.</param>
        /// <param name="limitResolutions">Indicates whether or not the resolutions being filtered should also be limited with <see cref="ResolutionLimiter"/></param>
        IImmutableList<Resolution> FilterResolutions(IEnumerable<Resolution> resolutions, bool limitResolutions);

        /// <summary>
        /// Filters by a StreamProfileQuality instead of the too-high or too-low limits used by
        /// FilterResolutions.
        /// </summary>
        IImmutableList<Resolution> FilterResolutionsByQuality(IEnumerable<Resolution> resolutions, StreamProfileQuality quality);
    }
}
