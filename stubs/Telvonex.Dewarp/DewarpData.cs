// Stand-in for the maker's dewarping library (Telvonex.Dewarp): the view a dewarped fisheye image shows, and how the camera is mounted.
namespace Telvonex.Dewarp
{
    public enum TiltOrientation
    {
        None,
        Ceiling,
        Desk,
        Wall
    }

    /// <summary>Where a dewarped view looks: pan and tilt in radians, and its field of view.</summary>
    public class DewarpData
    {
        public DewarpData(double pan, double tilt, double fieldOfView)
        {
            this.Pan = pan;
            this.Tilt = tilt;
            this.FieldOfView = fieldOfView;
        }

        public double Pan { get; }

        public double Tilt { get; }

        public double FieldOfView { get; }
    }
}
