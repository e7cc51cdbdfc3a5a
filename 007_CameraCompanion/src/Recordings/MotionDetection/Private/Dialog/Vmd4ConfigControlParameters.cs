/*
 * Bundles a camera with its VMD4 configuration so both can be passed as the single argument of the
 * factory delegate that builds the VMD4 configuration control view model.
 */
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class Vmd4ConfigControlParameters
    {
        public Vmd4ConfigControlParameters(Camera camera, Vmd4Configuration configuration)
        {
            Camera = camera;
            Configuration = configuration;
        }

        public Camera Camera { get; }
        public Vmd4Configuration Configuration { get; }
    }
}
