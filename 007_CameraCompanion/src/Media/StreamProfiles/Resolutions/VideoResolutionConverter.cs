using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Text.RegularExpressions;
using Telvonex.Core.Logging;

namespace CameraCompanion.Media.StreamProfiles.Resolutions
{
    /// <summary>
    /// Tries to parse the resolution value returned from VAPIX into a <see cref="Resolution"/>.
    /// </summary>
    public static class VideoResolutionConverter
    {
        /// <summary>
        /// Must match the separator used in the regex pattern, since the match is split on it.
        /// </summary>
        private const char WidthHeightSeparator = 'x';
        /// <summary>
        /// Only lowercase 'x' between digit runs is matched, so text like "1920X1080" is not found.
        /// </summary>
        private static readonly Regex RegexExpression = new Regex(@"\d+x\d+");

        public enum VideoType
        {
            Unknown,
            PAL,
            NTSC
        }

        /// <summary>
        /// The resolution can either contain the actual resolution, WIDTHxHEIGHT, or a definition ID.
        /// In the latter case, definitions must be provided.
        /// If we can't find a resolution in the input string a resolution of 0x0 is returned.
        /// </summary>
        /// <param name="resolution">The un-parsed resolution</param>
        /// <param name="resolutionDefinitions">Collection of custom defined resolutions</param>
        /// <returns>A resolution, or <see cref="Resolution.Unknown"/> if no resolution could be parsed.</returns>
        public static Resolution ParseResolution(string resolution, AspectRatio nativeAspectRatio = default, IImmutableDictionary<string, string> resolutionDefinitions = null, VideoType videoType = VideoType.Unknown)
        {
            if (string.IsNullOrWhiteSpace(resolution))
            {
                return Resolution.Unknown;
            }

            // Try to parse the resolution string directly
            if (TryParseResolutionString(resolution, videoType, out var width, out var height))
            {
                return new Resolution(width, height, nativeAspectRatio);
            }

            // Try to parse the resolution as a custom defined resolution
            if (resolutionDefinitions == null || !resolutionDefinitions.ContainsKey(resolution))
            {
                return Resolution.Unknown;
            }

            return TryParseResolutionString(resolutionDefinitions[resolution], videoType, out width, out height) ? new Resolution(width, height, nativeAspectRatio) : Resolution.Unknown;
        }

        /// <summary>
        /// Returns false with 0x0 when no WIDTHxHEIGHT pair is found; extra text around the pair is
        /// ignored.
        /// </summary>
        private static bool TryParseResolutionString(string resolution, VideoType videoType, out int width, out int height)
        {
            width = height = 0;
            if (string.IsNullOrWhiteSpace(resolution))
            {
                return false;
            }

            var matchCollection = RegexExpression.Matches(resolution);
            if (matchCollection.Count == 0)
            {
                return false;
            }

            // Stays empty only if the video type is outside the enum, and then the split below
            // yields one token and parsing fails.
            string match = string.Empty;
            // If more than one resolution is found
            if (matchCollection.Count > 1)
            {
                // Undefined video type - take the first one.
                if (videoType == VideoType.Unknown)
                {
                    Log.Warn($"Multiple resolutions found for video type '{videoType}', defaulting to first");
                    match = matchCollection[0].Value;
                }
                // If we have a PAL video type the matchCollection[0] will be the one
                else if (videoType == VideoType.PAL)
                {
                    Log.Info($"Multiple resolutions found. Selecting resolution for video type '{videoType}'");
                    match = matchCollection[0].Value;
                }
                // If we have an NTSC video type the matchCollection[1] will be the one
                else if (videoType == VideoType.NTSC)
                {
                    Log.Info($"Multiple resolutions found. Selecting resolution for video type '{videoType}'");
                    match = matchCollection[1].Value;
                }
            }
            else
            {
                match = matchCollection[0].Value;
            }

            // Split the matched resolution into the width and height
            var tokens = match.Split(WidthHeightSeparator);
            // Unreachable for a regex match, but guards the empty match left when no branch above
            // chose one.
            if (tokens.Length < 2)
            {
                Log.Warn($"Resolution string did not contain both width and height: {match}");
                return false;
            }

            // Both parts must fit in int; a digit run too long for int makes the parse fail rather
            // than overflow.
            return int.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out width) && int.TryParse(tokens[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out height);
        }
    }
}
