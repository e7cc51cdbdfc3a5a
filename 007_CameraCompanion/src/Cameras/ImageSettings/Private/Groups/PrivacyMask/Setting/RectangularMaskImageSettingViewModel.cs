using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Setting
{
    /// <summary>
    /// ViewModel for a single rectangular mask image setting.
    /// </summary>
    internal sealed class RectangularMaskImageSettingViewModel
        : ImageSettingViewModel<RectangularMaskImageSetting, MaskPosition>, IRectangularMaskImageSettingViewModel
    {
        /// <summary>
        /// Value comes from the base view model and holds the current mask rectangle.
        /// </summary>
        public RectangularMaskImageSettingViewModel(
            ImageSettingViewModelParameter<RectangularMaskImageSetting, MaskPosition> parameter)
            : base(parameter)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the position values are all zero.
        /// </summary>
        public bool IsEmpty => Value.X == 0 && Value.Y == 0 && Value.Width == 0 && Value.Height == 0;
    }
}
