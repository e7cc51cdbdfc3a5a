/*
 * Builds privacy mask view models: color from the whole PrivacyMaskSettingsCollection, matching
 * its path that has no mask index, and name, enabled flag and rectangle from a single mask's
 * PrivacyMaskSettings.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
    internal interface IPrivacyMaskSettingsViewModelProvider
    {
        EnumImageSettingViewModel ProvideColorViewModel(PrivacyMaskSettingsCollection setting);
        StringImageSettingViewModel ProvideNameViewModel(PrivacyMaskSettings setting);
        BoolImageSettingViewModel ProvideIsEnabledViewModel(PrivacyMaskSettings setting);
        RectangularMaskImageSettingViewModel ProvideImageSettingViewModel(PrivacyMaskSettings settings);
    }
}
