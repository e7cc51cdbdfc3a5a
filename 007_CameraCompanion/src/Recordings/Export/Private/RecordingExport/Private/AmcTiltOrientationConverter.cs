/*
 * Maps the camera's tilt orientation to the nested AmcTiltOrientation enum. Each known value maps
 * to the member of the same name, and NotApplicable maps to Undef (0).
 */
namespace CameraCompanion.Recordings.Export.Private.RecordingExport.Private
{
    using Telvonex.Core.Contracts;
    using CameraCompanion.Cameras.TiltOrientations;

    internal class AmcTiltOrientationConverter
    {
        public enum AmcTiltOrientation
        {
            Undef = 0,
            Wall = 1,
            Ceiling = 2,
            Desk = 3
        }

        public static AmcTiltOrientation Convert(TiltOrientation tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case TiltOrientation.NotApplicable:
                    return AmcTiltOrientation.Undef;
                case TiltOrientation.Ceiling:
                    return AmcTiltOrientation.Ceiling;
                case TiltOrientation.Desk:
                    return AmcTiltOrientation.Desk;
                case TiltOrientation.Wall:
                    return AmcTiltOrientation.Wall;
            }

            // Only a value outside the four cases reaches this line, such as a cast integer. It
            // fails through Asserter rather than exporting a default orientation.
            throw Asserter.FailException("Unknown tilt orientation value: {0}", tiltOrientation);
        }
    }
}
