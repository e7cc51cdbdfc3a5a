/*
 * Adds and removes privacy-mask window parameter groups on the currently selected camera. Each
 * public method first resolves the camera through the selection and camera services and returns
 * false when there is none. It then makes one call to the parameter client wrapper. A
 * VapixException is logged, a localized warning dialog is shown, and the method returns false; it
 * does not rethrow. All group paths it writes address image source 0.
 */
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using CameraCompanion.Common.Service.Dialog.ErrorMessage;
using CameraCompanion.Configuration;
using CameraCompanion.Properties;
using CameraCompanion.Wrappers.Vapix.Param;
using Telvonex.Vapix;
using static System.FormattableString;
using static Telvonex.Core.Text.Txt;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal sealed class PrivacyMaskService : IPrivacyMaskService
    {
        /// <summary>
        /// Name of the template passed to AddParametersAsync when a new group is created under
        /// MaskWindows.
        /// </summary>
        private const string MaskWindowsTemplate = "0_maskwindows";
        
        private readonly IParamClientWrapper paramClientWrapper;
        private readonly ICameraSelectionService cameraSelectionService;
        private readonly ICameraService cameraService;
        private readonly IErrorMessageService errorMessageService;

        public PrivacyMaskService(IParamClientWrapper paramClientWrapper, ICameraSelectionService cameraSelectionService, ICameraService cameraService, IErrorMessageService errorMessageService)
        {
            this.paramClientWrapper = paramClientWrapper;
            this.cameraSelectionService = cameraSelectionService;
            this.cameraService = cameraService;
            this.errorMessageService = errorMessageService;
        }

        /// <summary>
        /// Removes each listed mask group in a single call. For example, indexes 1 and 3 give
        /// Image.I0.Overlay.MaskWindows.M1 and .M3. True means the call returned without a
        /// VapixException. Any other exception type propagates to the caller.
        /// </summary>
        public async Task<bool> DeleteMaskWindowsAsync(params MaskIndex[] maskIndexes)
        {
            var cameraId = cameraSelectionService.SelectedCameraId;
            // A missing selection and an unknown camera both return false without showing a
            // message, unlike a device error.
            if (cameraId == CameraId.None || !cameraService.TryGetCamera(cameraId, out var camera))
                return false;

            var parameterGroupPaths = maskIndexes.Select(GetMaskWindowGroupPath).ToList();
            try
            {
                await paramClientWrapper.RemoveParametersAsync(camera.Device, parameterGroupPaths, default);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to remove privacy mask windows. {e}");
                errorMessageService.ShowWarningMessage(Resources.FailedToRemovePrivacyMaskWindows, Resources.ImageSettings_PrivacyMask);
            }
            return false;
        }

        /// <summary>
        /// Creates one new mask window from the given settings and returns true when the device
        /// accepted it. A null argument fails the precondition before any camera lookup happens.
        /// </summary>
        public async Task<bool> AddMaskWindowAsync(PrivacyMaskSettings maskWindowSettings)
        {
            Parameter.RequiresNotNull(maskWindowSettings);

            var cameraId = cameraSelectionService.SelectedCameraId;
            if (cameraId == CameraId.None || !cameraService.TryGetCamera(cameraId, out var camera))
                return false;

            // The parameters are built before the try block, so failures while reading the
            // settings are not turned into the warning dialog.
            var parameters = CreateAddMaskWindowParameters(maskWindowSettings); 
            try
            {
                // The group path has no index and the parameter keys use a bare M, so the new
                // group is created under MaskWindows from MaskWindowsTemplate.
                await paramClientWrapper.AddParametersAsync(camera.Device, GetMaskWindowGroupPath(), MaskWindowsTemplate, parameters, default);
                return true;
            }
            catch (VapixException e)
            {
                Log.Warn($"Failed to add privacy mask window, {e}");
                errorMessageService.ShowWarningMessage(Resources.FailedToAddPrivacyMaskWindow, Resources.ImageSettings_PrivacyMask);
            }
            return false;
        }

        private static string GetMaskWindowGroupPath(MaskIndex maskIndex)
        {
            // Appends .M and the mask index to the MaskWindows group path. The I(...) call formats
            // with the invariant culture.
            return GetMaskWindowGroupPath() + I($".M{maskIndex}");
        }

        private static string GetMaskWindowGroupPath()
        {
            return I($"Image.I{0}.Overlay.MaskWindows");
        }

        /// <summary>
        /// Turns the settings into the name/value pairs for the add call. The keys use a bare M
        /// with no index because the group does not exist yet.
        /// </summary>
        private static NameValueCollection CreateAddMaskWindowParameters(PrivacyMaskSettings maskWindowSettings)
        {
            var name = maskWindowSettings.Name.Value;
            // The enabled flag is written through the setting's own string representation rather
            // than as bool.ToString.
            var isEnabled = maskWindowSettings.IsEnabled.GetStringRepresentation(maskWindowSettings.IsEnabled.Value);
            // Formatting in the invariant culture keeps the numbers free of culture-specific
            // formatting. A setting without a value gives a null entry.
            var positionX = maskWindowSettings.PositionX.Value?.ToString(CultureInfo.InvariantCulture);
            var positionY = maskWindowSettings.PositionY.Value?.ToString(CultureInfo.InvariantCulture);
            var width = maskWindowSettings.Width.Value?.ToString(CultureInfo.InvariantCulture);
            var height = maskWindowSettings.Height.Value?.ToString(CultureInfo.InvariantCulture);
            return new NameValueCollection
            {
                { I($"Image.I{0}.Overlay.MaskWindows.M.Name"), name },
                { I($"Image.I{0}.Overlay.MaskWindows.M.Enabled"), isEnabled },
                { I($"Image.I{0}.Overlay.MaskWindows.M.XPos"), positionX },
                { I($"Image.I{0}.Overlay.MaskWindows.M.YPos"), positionY },
                { I($"Image.I{0}.Overlay.MaskWindows.M.Width"), width },
                { I($"Image.I{0}.Overlay.MaskWindows.M.Height"), height }
            };
        }
    }
}
