using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class IntegerImageSettingViewModel : ImageSettingViewModel<IntegerImageSetting, int?>
    {
        public IntegerImageSettingViewModel(ImageSettingViewModelParameter<IntegerImageSetting, int?> parameter)
            : base(parameter)
        {
            MinimumValue = parameter.ImageSetting.MinimumValue;
            MaximumValue = parameter.ImageSetting.MaximumValue;
        }

        /// <summary>
        /// The range the camera gives for this setting, within which the view keeps Value; either
        /// bound may be null, and then the view takes any whole number.
        /// </summary>
        public int? MinimumValue { get; }

        public int? MaximumValue { get; }
    }
}
