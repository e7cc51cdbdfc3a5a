/*
 * Turns a firmware version string into a System.Version. Empty or whitespace input gives null. A
 * string containing any listed marker (case-sensitive) maps to 99.999, which compares above any
 * version with a major number below 99. Otherwise alpha or beta tags are cut off before
 * Version.TryParse.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace CameraCompanion.Cameras.AddCameras.Firmware
{
    internal static class FirmwareVersionParser
    {
        /// <summary>
        /// Matches from an optional underscore before alpha or beta, in any case, to the end of the
        /// string: "9.80.1_beta2" becomes "9.80.1".
        /// </summary>
        private static readonly Regex AlphaBetaPattern = new Regex("_?(alpha|beta).*", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        private static readonly string[] WhitelistedFirmwareVersions = new[]
            {
                "RHONDA",
                "CVP",
                "CFP",
                "snapshot",
                "STREAMING",
                "AUDIO",
                "NB"
            };

        public static Version TryParseFirmware(string firmwareVersion)
        {
            if (string.IsNullOrWhiteSpace(firmwareVersion))
            {
                return null;
            }

            if (WhitelistedFirmwareVersions.Any(firmwareVersion.Contains))
            {
                return new Version(99, 999);
            }

            string cleanedFirmwareVersion = firmwareVersion.RemoveTags();

            // Version.TryParse needs two to four numeric parts, so a bare "9" or leftover text
            // gives null.
            return !Version.TryParse(cleanedFirmwareVersion, out Version parsedFirmwareVersion)
                       ? null
                       : parsedFirmwareVersion;
        }

        public static string RemoveTags(this string firmwareVersion)
        {
            return AlphaBetaPattern.Replace(firmwareVersion, string.Empty);
        }
    }
}
