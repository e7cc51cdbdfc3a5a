/*
 * Naming and lookup rules for default stream profiles, per device and video source. It covers the
 * high and low name prefixes and frame rates, a matching predicate, the default profile or profile
 * name for a quality, and the quality found from a profile name.
 */
using System;
using Common;

namespace CameraCompanion.Media.StreamProfiles
{
    public interface IDefaultStreamProfileService
    {
        string DefaultHighProfileNamePrefix { get; }

        string DefaultLowProfileNamePrefix { get; }

        int DefaultHighStreamProfileFrameRate { get; }

        int DefaultLowStreamProfileFrameRate { get; }

        /// <summary>
        /// Returns a filter rather than a result, so callers can apply it to any sequence of
        /// profiles.
        /// </summary>
        Func<StreamProfile, bool> IsProfileFor(SerialNumber serialNumber, uint videoSourceIndex);

        StreamProfile GetDefaultStreamProfile(StreamProfileQuality quality, SerialNumber serialNumber, uint videoSourceIndex);

        /// <summary>
        /// Maps a profile name back to its quality, the reverse of the default-name methods below.
        /// </summary>
        StreamProfileQuality GetStreamProfileQuality(string streamProfileName);

        string GetDefaultHighProfileName(SerialNumber serialNumber, uint videoSourceIndex);

        string GetDefaultLowProfileName(SerialNumber serialNumber, uint videoSourceIndex);

        string GetDefaultProfileName(StreamProfileQuality quality, SerialNumber serialNumber, uint videoSourceIndex);
    }
}
