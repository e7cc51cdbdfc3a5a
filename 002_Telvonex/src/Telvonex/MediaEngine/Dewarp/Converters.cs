/*
 * Translates camera tilt orientation both ways between the public Data.TiltOrientation enum and
 * the integer form of the lower-case TiltOrientation enum. The two methods are inverses for
 * Ceiling, Desk and Wall; any other value on either side becomes undef or NotApplicable.
 */
using ValleRa;

namespace Telvonex.MediaEngine.Dewarp
{
    public static class Converters
    {
        public static int ToInternalTiltOrientation(Data.TiltOrientation tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case Data.TiltOrientation.Ceiling:
                    return (int)TiltOrientation.ceiling;
                case Data.TiltOrientation.Desk:
                    return (int)TiltOrientation.desk;
                case Data.TiltOrientation.Wall:
                    return (int)TiltOrientation.wall;
                case Data.TiltOrientation.NotApplicable:
                // NotApplicable and any undefined enum value both map to undef.
                default:
                    return (int)TiltOrientation.undef;
            }
        }

        public static Data.TiltOrientation FromInternalTiltOrientation(int internalTiltOrientation)
        {
            // The cast does not validate, so an integer with no matching member falls to the
            // default branch and yields NotApplicable.
            var tilt = (TiltOrientation)internalTiltOrientation;
            switch (tilt)
            {
                case TiltOrientation.ceiling:
                    return Data.TiltOrientation.Ceiling;
                case TiltOrientation.desk:
                    return Data.TiltOrientation.Desk;
                case TiltOrientation.wall:
                    return Data.TiltOrientation.Wall;
                default:
                    return Data.TiltOrientation.NotApplicable;
            }
        }
    }
}
