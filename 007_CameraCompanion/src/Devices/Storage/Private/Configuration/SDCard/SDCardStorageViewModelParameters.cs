/*
 * Carries the one camera needed to set up SD-card storage view models, refusing a null camera when
 * constructed.
 */
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;

namespace CameraCompanion.Devices.Storage.Private.Configuration.SDCard
{
    internal class SDCardStorageViewModelParameters
    {
        public SDCardStorageViewModelParameters(Camera camera)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));

            Camera = camera;
        }

        public Camera Camera { get; }
    }
}
