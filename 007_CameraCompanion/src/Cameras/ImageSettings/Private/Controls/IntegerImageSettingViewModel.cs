using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class IntegerImageSettingViewModel : ImageSettingViewModel<IntegerImageSetting, int?>
    {
        public IntegerImageSettingViewModel(ImageSettingViewModelParameter<IntegerImageSetting, int?> parameter)
            : base(parameter)
        { }
    }
}
