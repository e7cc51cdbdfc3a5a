/*
 * Extracts a stream profile's id from a name parameter line: the id group captures the segment
 * without = or . before .Name at a line end, and ${id} substitutes it.
 */
using System.Text.RegularExpressions;
using static System.Text.RegularExpressions.RegexOptions;

namespace CameraCompanion.Media.StreamProfiles.Private
{
    internal static class VapixResponseRegex
    {
        internal const string StreamProfileNamesRegResponsePattern = "StreamProfile.(?<id>[^=\\.]*).Name$";
        internal const string IdMatchPattern = "${id}";
        private const RegexOptions Options = Multiline | IgnoreCase | Compiled | CultureInvariant;

        internal static readonly Regex ListStreamProfilesResponseExp =
            new Regex(StreamProfileNamesRegResponsePattern, Options);
    }
}
