/*
 * Converts raw parameter values into a TiltOrientation and maps orientations to and from fixed
 * names. ParseValue first requires a non-blank Dewarp value and video source 0, then prefers the
 * per-source CameraTiltOrientation angle, and only when that is blank matches the pan and tilt
 * ranges in PTZ limit set 5. TryParse and ToString translate between the enum and its names,
 * sharing the same string constants so a value written by ToString parses back to itself.
 */
#nullable enable

using System;
using System.Collections.Specialized;
using Telvonex.Core.Logging;
using Telvonex.Vapix.Parameters;

namespace CameraCompanion.Cameras.TiltOrientations
{
    using Properties = Telvonex.Vapix.Parameters.Properties;

    /// <summary>
    /// Utility class to determine the type of camera tilt orientation from raw Telvonex parameter response values.
    /// </summary>
    public static class TiltOrientationParser
    {
        /// <summary>
        /// Angles in degrees; parsed parameter values must equal these exactly, with no tolerance.
        /// </summary>
        private const int NinetyDegrees          = 90;
        private const int MinusNinetyDegrees     = -90;
        private const int ZeroDegrees            = 0;
        private const int MinusHundredAndEightyDegrees = -180;
        private const int HundredAndEightyDegrees      = 180;

        private const string TiltOrientationNotApplicable = "NotApplicable";
        private const string TiltOrientationCeiling       = "Ceiling";
        private const string TiltOrientationDesk          = "Desk";
        private const string TiltOrientationWall          = "Wall";

        /// <summary>
        /// Parses the parameter response values for a given camera and returns its orientation
        /// </summary>
        public static TiltOrientation ParseValue(NameValueCollection parameterResponse, uint videoSourceIndex = 0)
        {
            // A missing key reads as null from the NameValueCollection indexer, so an absent
            // Dewarp parameter also yields NotApplicable.
            if (string.IsNullOrWhiteSpace(parameterResponse[Properties.Image.Dewarp]) || videoSourceIndex != 0)
            {
                return TiltOrientation.NotApplicable;
            }

            var tiltOrientationValue = parameterResponse[ImageSource.I((int)videoSourceIndex).CameraTiltOrientation];
            // Only a blank value falls back to the limits; a non-blank but unknown value such as
            // "45" yields NotApplicable without checking the limits.
            if (!string.IsNullOrWhiteSpace(tiltOrientationValue))
            {
                return ParseTiltOrientationFromTiltOrientationParameter(tiltOrientationValue);
            }

            // For legacy devices we evaluate the camera orientation differently
            return ParseTiltOrientationFromMinMaxLimit(parameterResponse);
        }

        /// <summary>
        /// Returns true with a value for the four known names, true with null for an empty or null
        /// input, and false with null for anything else; matching is case-sensitive, so "ceiling"
        /// returns false.
        /// </summary>
        public static bool TryParse(string tiltOrientationValue, out TiltOrientation? tiltOrientation)
        {
            tiltOrientation = null;

            switch (tiltOrientationValue)
            {
                case TiltOrientationNotApplicable:
                    tiltOrientation = TiltOrientation.NotApplicable;
                    break;
                case TiltOrientationCeiling:
                    tiltOrientation = TiltOrientation.Ceiling;
                    break;
                case TiltOrientationDesk:
                    tiltOrientation = TiltOrientation.Desk;
                    break;
                case TiltOrientationWall:
                    tiltOrientation = TiltOrientation.Wall;
                    break;
                case "":
                case null:
                    Log.Debug("Tilt orientation value was null or empty, returning null.");
                    return true;
                default:
                    Log.Warn($"Unable to parse tilt orientation: {tiltOrientationValue}.");
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Any enum value outside the four named members, such as an integer cast to
        /// TiltOrientation, throws ArgumentOutOfRangeException.
        /// </summary>
        public static string ToString(TiltOrientation tiltOrientation)
        {
            return tiltOrientation switch
            {
                TiltOrientation.NotApplicable => TiltOrientationNotApplicable,
                TiltOrientation.Ceiling => TiltOrientationCeiling,
                TiltOrientation.Desk => TiltOrientationDesk,
                TiltOrientation.Wall => TiltOrientationWall,
                _ => throw new ArgumentOutOfRangeException(nameof(tiltOrientation), tiltOrientation, null)
            };
        }

        private static TiltOrientation ParseTiltOrientationFromTiltOrientationParameter(string tiltOrientationParameterValue)
        {
            // For example "-90" gives Ceiling, "90" gives Desk and "0" gives Wall; text that is
            // not an integer, such as "90.0", gives NotApplicable.
            if (int.TryParse(tiltOrientationParameterValue, out var tiltOrientation))
            {
                switch (tiltOrientation)
                {
                    case MinusNinetyDegrees:
                        return TiltOrientation.Ceiling;
                    case NinetyDegrees:
                        return TiltOrientation.Desk;
                    case ZeroDegrees:
                        return TiltOrientation.Wall;
                }
            }

            return TiltOrientation.NotApplicable;
        }

        /// <summary>
        /// Legacy devices does not have the Image.Iâ˜….CameraTiltOrientation parameter, this method determines
        /// the tilt orientation from the limits we set on Corridor format cameras.
        /// </summary>
        private static TiltOrientation ParseTiltOrientationFromMinMaxLimit(NameValueCollection parameters)
        {
            // All four limits must parse as integers; if any is missing or non-numeric the result
            // is NotApplicable.
            if (int.TryParse(parameters[PTZ.Limit.L(5).MaxTilt], out var maxTilt) &&
                int.TryParse(parameters[PTZ.Limit.L(5).MinTilt], out var minTilt) &&
                int.TryParse(parameters[PTZ.Limit.L(5).MaxPan], out var maxPan) &&
                int.TryParse(parameters[PTZ.Limit.L(5).MinPan], out var minPan))
            {
                // Full pan from -180 to 180 means Ceiling with tilt -90 to 0 and Desk with tilt 0
                // to 90; any other tilt range here, such as -90 to 90, falls through to
                // NotApplicable.
                if (minPan == MinusHundredAndEightyDegrees && maxPan == HundredAndEightyDegrees)
                {
                    if (minTilt == MinusNinetyDegrees && maxTilt == ZeroDegrees)
                    {
                        return TiltOrientation.Ceiling;
                    }
                    if (minTilt == ZeroDegrees && maxTilt == NinetyDegrees)
                    {
                        return TiltOrientation.Desk;
                    }
                }
                else if (minPan == MinusNinetyDegrees && maxPan == NinetyDegrees)
                {
                    if (minTilt == MinusNinetyDegrees && maxTilt == NinetyDegrees)
                    {
                        return TiltOrientation.Wall;
                    }
                }
            }

            return TiltOrientation.NotApplicable;
        }
    }
}
