/*
 * Maps each image-setting kind to its view model through overloads of Provide, chosen at compile
 * time by the parameter's setting type and value type. Bool and integer settings carry nullable
 * values, enum and string settings carry strings, and rectangular masks carry a MaskPosition.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask;
using CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal interface IImageSettingViewModelProvider
    {
        BoolImageSettingViewModel Provide(ImageSettingViewModelParameter<BoolImageSetting, bool?> parameter);
        EnumImageSettingViewModel Provide(ImageSettingViewModelParameter<EnumImageSetting, string> parameter);
        IntegerImageSettingViewModel Provide(ImageSettingViewModelParameter<IntegerImageSetting, int?> parameter);
        StringImageSettingViewModel Provide(ImageSettingViewModelParameter<StringImageSetting, string> parameter);
        RectangularMaskImageSettingViewModel Provide(ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition> parameter);
    }
}
