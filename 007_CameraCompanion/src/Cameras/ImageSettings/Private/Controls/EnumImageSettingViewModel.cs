using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class EnumImageSettingViewModel : ImageSettingViewModel<EnumImageSetting, string>
    {
        public EnumImageSettingViewModel(ImageSettingViewModelParameter<EnumImageSetting, string> parameter)
            : base(parameter)
        { }
    }
}
