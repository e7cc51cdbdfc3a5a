using System.Collections.Generic;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Controls
{
    internal class EnumImageSettingViewModel : ImageSettingViewModel<EnumImageSetting, string>
    {
        public EnumImageSettingViewModel(ImageSettingViewModelParameter<EnumImageSetting, string> parameter)
            : base(parameter)
        {
            Values = parameter.ImageSetting.EnumValues;
        }

        /// <summary>
        /// The choices the camera lists for this setting, in its order, that the view offers; Value
        /// is the Value of one of them.
        /// </summary>
        public IReadOnlyList<EnumImageSettingValue> Values { get; }
    }
}
