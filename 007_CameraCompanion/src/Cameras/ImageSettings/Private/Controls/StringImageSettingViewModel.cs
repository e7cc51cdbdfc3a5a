/*
 * View model for a string image setting; all behaviour comes from the generic base, built from the
 * given parameter.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class StringImageSettingViewModel : ImageSettingViewModel<StringImageSetting, string>
    {
        public StringImageSettingViewModel(ImageSettingViewModelParameter<StringImageSetting, string> parameter)
            : base(parameter)
        { }
    }
}
