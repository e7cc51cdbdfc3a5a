using System;
using System.Globalization;
using Telvonex.Dewarp;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a converter for tilt orientation.</summary>
    internal class TiltOrientationConverter : OneWayValueConverter
    {
        /// <summary>
        /// Converts the target value to the source value, given the
        /// source type, the conversion parameter and the explicit culture.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The pattern match rejects null and every type other than the camera tilt
            // orientation, so those inputs return DoNothing.
            if (value is CameraCompanion.Cameras.TiltOrientations.TiltOrientation orientation)
            {
                // This calls the private static overload, which maps to the dewarp enum. It does
                // not recurse into the override.
                return Convert(orientation);
            }

            return System.Windows.Data.Binding.DoNothing;
        }

        /// <summary>Converts tilt orientation to dewarp orientation</summary>
        /// <param name="tiltOrientation">The tilt orientation.</param>
        /// <returns>Dewarp orientation</returns>
        private static TiltOrientation Convert(CameraCompanion.Cameras.TiltOrientations.TiltOrientation tiltOrientation)
        {
            // The two enums share member names but are separate types, so each member has to be
            // mapped one by one.
            switch (tiltOrientation)
            {
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Ceiling:
                    return TiltOrientation.Ceiling;
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Desk:
                    return TiltOrientation.Desk;
                case CameraCompanion.Cameras.TiltOrientations.TiltOrientation.Wall:
                    return TiltOrientation.Wall;
                // Any camera orientation that has no case here, including values added later,
                // becomes None rather than throwing.
                default:
                    return TiltOrientation.None;
            }
        }
    }
}
