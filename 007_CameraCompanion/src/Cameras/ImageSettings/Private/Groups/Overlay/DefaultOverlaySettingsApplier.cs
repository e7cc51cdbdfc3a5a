/*
 * Writes the custom date and time format switches to the selected camera when the parsed settings
 * show them as not on. GetDefaultOverlaySettings builds a collection that holds the true value for
 * each of the two flags whose Value is not true. An empty collection ends the call before any
 * camera lookup. Otherwise the selected camera is resolved and the collection is sent in one
 * SetParametersAsync call, and a VapixException is logged as a warning instead of being rethrown.
 */
using System.Collections.Specialized;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Vapix;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using CameraCompanion.Configuration;
using CameraCompanion.Wrappers.Vapix.Param;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Overlay
{
    internal class DefaultOverlaySettingsApplier : IDefaultOverlaySettingsApplier
    {
        private readonly ICameraService cameraService;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly IParamClientWrapper paramClientWrapper;

        public DefaultOverlaySettingsApplier(
            ICameraService cameraService,
            ICameraSelectionService cameraSelectionService,
            IParamClientWrapper paramClientWrapper)
        {
            this.cameraService = cameraService;
            this.cameraSelectionService = cameraSelectionService;
            this.paramClientWrapper = paramClientWrapper;
        }

        public async Task ApplyDefaultOverlaySettingsAsync(
            BoolImageSetting customDateFormatEnabled,
            BoolImageSetting customTimeFormatEnabled)
        {
            NameValueCollection defaultOverlaySettings = GetDefaultOverlaySettings(
                customDateFormatEnabled,
                customTimeFormatEnabled);

            // Both flags already true means there is nothing to write, so no camera lookup or
            // parameter call is made.
            if (defaultOverlaySettings.Count == 0)
            {
                return;
            }

            CameraId selectedCameraId = cameraSelectionService.SelectedCameraId;
            // With no selected camera, or an id the camera service doesn't know, the defaults are
            // skipped without a log entry.
            if (selectedCameraId == CameraId.None || !cameraService.TryGetCamera(selectedCameraId, out Camera camera))
            {
                return;
            }

            try
            {
                await paramClientWrapper.SetParametersAsync(camera.Device, defaultOverlaySettings, default);
            }
            catch (VapixException e)
            {
                // Only VapixException is caught here; any other exception faults the returned
                // task.
                Log.Warn($"Failed to set default overlay settings, {e}");
            }
        }

        private static NameValueCollection GetDefaultOverlaySettings(
            BoolImageSetting customDateFormatEnabled,
            BoolImageSetting customTimeFormatEnabled)
        {
            var defaultOverlaySettings = new NameValueCollection();
            // customDateFormatEnabled has no boolean value on some devices.
            if (customDateFormatEnabled.Value != true)
            {
                defaultOverlaySettings.Add(customDateFormatEnabled.ParameterPath, customDateFormatEnabled.TrueValue);
            }
            // Value != true is also met by a null value, so a time flag that has no value is
            // written as well.
            if (customTimeFormatEnabled.Value != true)
            {
                defaultOverlaySettings.Add(customTimeFormatEnabled.ParameterPath, customTimeFormatEnabled.TrueValue);
            }

            return defaultOverlaySettings;
        }
    }
}
