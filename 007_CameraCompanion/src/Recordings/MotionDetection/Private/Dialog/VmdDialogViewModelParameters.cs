/*
 * Carries the camera and its current VMD configuration into the dialog view model factory,
 * rejecting null for either at construction so the view model can rely on both.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class VmdDialogViewModelParameters
    {
        public VmdDialogViewModelParameters(Camera camera, IVmdConfiguration vmdConfiguration)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(vmdConfiguration, nameof(vmdConfiguration));
            Camera = camera;
            VmdConfiguration = vmdConfiguration;
        }

        public Camera Camera { get; }
        public IVmdConfiguration VmdConfiguration { get; }
    }
}
