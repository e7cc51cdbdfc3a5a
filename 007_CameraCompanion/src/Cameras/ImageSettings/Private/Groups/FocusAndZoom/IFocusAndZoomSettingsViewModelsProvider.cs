/*
 * Builds focus and zoom view models from FocusAndZoomSettings along two routes, PTZ and optics
 * setup. Zoom and focus are integers in both, and only the PTZ route has an autofocus toggle.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.FocusAndZoom
{
    internal interface IFocusAndZoomSettingsViewModelsProvider
    {
        IntegerImageSettingViewModel ProvidePtzZoomViewModel(FocusAndZoomSettings settings);
        IntegerImageSettingViewModel ProvidePtzFocusViewModel(FocusAndZoomSettings settings);
        BoolImageSettingViewModel ProvidePtzAutofocusViewModel(FocusAndZoomSettings settings);
        IntegerImageSettingViewModel ProvideOpticsSetupZoomViewModel(FocusAndZoomSettings settings);
        IntegerImageSettingViewModel ProvideOpticsSetupFocusViewModel(FocusAndZoomSettings settings);
    }
}
