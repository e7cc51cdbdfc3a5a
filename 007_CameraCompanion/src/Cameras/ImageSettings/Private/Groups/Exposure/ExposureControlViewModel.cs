/*
 * Presents the exposure image settings group. The base class parses ExposureSettings through the
 * given parser, and the constructor then asks the provider for eight view models. Flicker control,
 * maximum shutter and maximum gain are enums; blur-noise trade-off, exposure level and dynamic
 * contrast level are integers; wide dynamic range and dynamic contrast are booleans. Unlike the
 * day-and-night group, no change on one setting re-raises notifications for the others.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
   internal class ExposureControlViewModel : ImageSettingsGroupViewModelBase<ExposureSettings>
   {
      public ExposureControlViewModel(
         ImageSettingsGroupParameters groupParameters, 
         ExposureSettingsParser exposureSettingsParser,
         IExposureSettingsViewModelsProvider provider)
         : base(groupParameters, exposureSettingsParser)
      {
         // ImageSettings is inherited and read only after the base constructor has run, so all
         // eight view models are built from the same parsed settings object.
         FlickerControl = provider.ProvideFlickerControlViewModel(ImageSettings);
         BlurNoiseTradeOff = provider.ProvideBlurNoiseTradeOffViewModel(ImageSettings);
         MaxShutter = provider.ProvideMaxShutterViewModel(ImageSettings);
         MaxGain = provider.ProvideMaxGainViewModel(ImageSettings);
         ExposureLevel = provider.ProvideExposureLevelViewModel(ImageSettings);
         WideDynamicRangeEnabled = provider.ProvideWideDynamicRangeViewModel(ImageSettings);
         DynamicContrastEnabled = provider.ProvideDynamicContrastEnabledViewModel(ImageSettings);
         DynamicContrastLevel = provider.ProvideDynamicContrastLevelViewModel(ImageSettings);
      }

      public override string Name => Resources.ImageSettings_Exposure;

      public override string TabSelectionAutomationId => "exposure_tab";

      public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.Exposure;

      public EnumImageSettingViewModel FlickerControl { get; }

      public IntegerImageSettingViewModel BlurNoiseTradeOff { get; }

      public EnumImageSettingViewModel MaxShutter { get; }

      public EnumImageSettingViewModel MaxGain { get; }

      public IntegerImageSettingViewModel ExposureLevel { get; }

      public BoolImageSettingViewModel WideDynamicRangeEnabled { get; }

      public BoolImageSettingViewModel DynamicContrastEnabled { get; }

      public IntegerImageSettingViewModel DynamicContrastLevel { get; }
   }
}
