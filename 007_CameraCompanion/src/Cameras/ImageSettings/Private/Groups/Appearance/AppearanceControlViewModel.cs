/*
 * Builds the Appearance tab of the image settings view. The base class receives the group
 * parameters and the appearance parser, and this class then asks the view model provider for one
 * editor per setting, four integer editors and two enum editors, each built from the same
 * ImageSettings object. The tab's name, automation id and group value are fixed overrides.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    class AppearanceControlViewModel : ImageSettingsGroupViewModelBase<AppearanceSettings>
    {
        public AppearanceControlViewModel(ImageSettingsGroupParameters groupParameters, 
            AppearanceSettingsParser appearanceSettingsParser, 
            IAppearanceSettingsViewModelsProvider viewModelProvider) : base(groupParameters, appearanceSettingsParser)
        {
            // The base constructor has already run, so every provider call below receives the
            // ImageSettings that the base exposes; these six calls do not depend on each other's
            // order.
            Saturation = viewModelProvider.ProvideSaturationViewModel(ImageSettings);
            Contrast = viewModelProvider.ProvideContrastViewModel(ImageSettings);
            Brightness = viewModelProvider.ProvideBrightnessViewModel(ImageSettings);
            Sharpness = viewModelProvider.ProvideSharpnessViewModel(ImageSettings);
            WhiteBalance = viewModelProvider.ProvideWhiteBalanceViewModel(ImageSettings);
            Orientation = viewModelProvider.ProvideOrientationViewModel(ImageSettings);
        }
        
        public override string Name => Properties.Resources.ImageSettings_Appearance;

        public override string TabSelectionAutomationId => "appearance_tab";

        public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.Appearance;

        public IntegerImageSettingViewModel Saturation { get; }
        public IntegerImageSettingViewModel Contrast { get; }
        public IntegerImageSettingViewModel Brightness { get; }
        public IntegerImageSettingViewModel Sharpness { get; }
        public EnumImageSettingViewModel WhiteBalance { get; }
        public EnumImageSettingViewModel Orientation { get; }
    }
}
