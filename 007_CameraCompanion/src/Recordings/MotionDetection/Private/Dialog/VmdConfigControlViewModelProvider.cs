/*
 * Chooses which configuration control view model to build for the motion detection dialog, based
 * on the runtime type of the configuration it receives. It holds one factory delegate for each
 * known configuration type and calls one of them. The VMD4 path also receives the camera, wrapped
 * together with the configuration in a parameter object. The VMD Lite path receives only the
 * configuration.
 */
using System;
using Telvonex.Core.Contracts;
using CameraCompanion.Cameras;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.Vmd4;
using CameraCompanion.Recordings.MotionDetection.Private.Configuration.VmdLite;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.Vmd4;
using CameraCompanion.Recordings.MotionDetection.Private.Dialog.VmdLite;

namespace CameraCompanion.Recordings.MotionDetection.Private.Dialog
{
    internal class VmdConfigControlViewModelProvider : IVmdConfigControlViewModelProvider
    {
        private readonly Func<Vmd4ConfigControlParameters, IVmd4ConfigControlViewModel> vmd4ConfigProvider;
        private readonly Func<VmdLiteConfiguration, IVmdLiteConfigControlViewModel> vmdLiteConfigProvider;

        public VmdConfigControlViewModelProvider(
            Func<Vmd4ConfigControlParameters, IVmd4ConfigControlViewModel> vmd4ConfigProvider,
            Func<VmdLiteConfiguration, IVmdLiteConfigControlViewModel> vmdLiteConfigProvider)
        {
            this.vmd4ConfigProvider = vmd4ConfigProvider;
            this.vmdLiteConfigProvider = vmdLiteConfigProvider;
        }

        public IVmdConfigControlViewModel Provide(Camera camera, IVmdConfiguration vmdConfiguration)
        {
            Parameter.RequiresNotNull(camera, nameof(camera));
            Parameter.RequiresNotNull(vmdConfiguration, nameof(vmdConfiguration));

            // Any other IVmdConfiguration implementation reaches the default branch and throws
            // ArgumentException, so a new configuration type needs its own case and factory
            // delegate here.
            switch (vmdConfiguration)
            {
                case Vmd4Configuration config:
                    return vmd4ConfigProvider(new Vmd4ConfigControlParameters(camera, config));
                case VmdLiteConfiguration config:
                    return vmdLiteConfigProvider(config);
                default:
                    throw new ArgumentException("parameter is not of any known implementation of " + typeof(IVmdConfiguration).Name, nameof(vmdConfiguration));
            }
        }
    }
}
