/*
 * View model for a nullable-boolean image setting; it adds nothing of its own and passes its
 * parameter straight to the generic base.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Common.Mediating;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class BoolImageSettingViewModel : ImageSettingViewModel<BoolImageSetting, bool?>
    {

        public BoolImageSettingViewModel(ImageSettingViewModelParameter<BoolImageSetting, bool?> parameter)
            : base(parameter)
        { }
    }
}
