/*
 * Bundles what a settings group view model needs to parse and show its settings for one camera:
 * device info, the fetched parameter tree, the group info cache, PTZ, optics and digital PTZ
 * capabilities, and the camera itself. The dialog hands one instance to every group factory, so
 * all groups read the same tree and capabilities.
 */
using Telvonex.Vapix.Optics;
using Telvonex.Vapix.Param.ParameterDefinitions;
using Telvonex.Vapix.Ptz;
using Telvonex.Core.Contracts;
using Parameter = Telvonex.Core.Contracts.Parameter;
using CameraCompanion.Cameras.ImageSettings.Private.GroupInfo;
using CameraCompanion.Devices;
using CameraCompanion.Devices.Ptz;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal class ImageSettingsGroupParameters
    {
        public ImageSettingsGroupParameters(
            DeviceInfo deviceInfo,
            Camera camera,
            ParameterTree parameterTree,
            IGroupInfoCache groupInfoCache,
            PtzCapabilities ptzCapabilities,
            OpticsSetupCapabilities opticsSetupCapabilities,
            DigitalPtzCapabilities digitalPtzCapabilities)
        {
            // Only device info and the parameter tree are checked; the cache, capabilities and
            // camera may arrive null.
            Parameter.RequiresNotNull(deviceInfo);
            Parameter.RequiresNotNull(parameterTree);

            DeviceInfo = deviceInfo;
            ParameterTree = parameterTree;
            GroupInfoCache = groupInfoCache;
            PTZCapabilities = ptzCapabilities;
            OpticsSetupCapabilities = opticsSetupCapabilities;
            DigitalPtzCapabilities = digitalPtzCapabilities;
            Camera = camera;
        }

        public DeviceInfo DeviceInfo { get; }

        /// <summary>
        /// Computed on each read by casting the camera's video source index; a null camera makes
        /// this throw.
        /// </summary>
        public ImageSourceIndex ImageSourceIndex => (ImageSourceIndex)Camera.VideoSourceIndex;

        public ParameterTree ParameterTree { get; }

        public IGroupInfoCache GroupInfoCache { get; }

        public PtzCapabilities PTZCapabilities { get; }

        public OpticsSetupCapabilities OpticsSetupCapabilities { get; }

        public DigitalPtzCapabilities DigitalPtzCapabilities { get; }

        public Camera Camera { get; }
    }
}
