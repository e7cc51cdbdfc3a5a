/*
 * Read-only lens profile with three radial distortion terms, an optical center as X and Y, and a
 * WPF Vector3D.
 */
using System.Windows.Media.Media3D;

namespace CameraCompanion.Devices.LensParam
{
    public interface ILensProfile
    {
        double RadialDistortionX { get; }

        double RadialDistortionY { get; }

        double RadialDistortionZ { get; }

        double OpticalCenterX { get; }

        double OpticalCenterY { get; }

        Vector3D Vector { get; }
    }
}
