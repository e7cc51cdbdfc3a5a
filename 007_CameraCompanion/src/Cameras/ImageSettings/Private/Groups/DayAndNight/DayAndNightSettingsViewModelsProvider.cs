/*
 * Creates the two day-and-night setting view models through the shared image setting view model
 * provider. Each call wraps one setting from DayAndNightSettings together with the injected change
 * handler, a localized name and listenToParameterChanges set to false.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class DayAndNightSettingsViewModelsProvider : IDayAndNightSettingsViewModelsProvider
   {
      private readonly IParamImageSettingsChangedHandler paramImageSettingsChangedHandler;
      private readonly IImageSettingViewModelProvider imageSettingViewModelProvider;

      public DayAndNightSettingsViewModelsProvider(
         IParamImageSettingsChangedHandler paramImageSettingsChangedHandler,
         IImageSettingViewModelProvider imageSettingViewModelProvider)
      {
         this.paramImageSettingsChangedHandler = paramImageSettingsChangedHandler;
         this.imageSettingViewModelProvider = imageSettingViewModelProvider;
      }

      public EnumImageSettingViewModel ProvideIrCutFilterViewModel(
         DayAndNightSettings settings)
      {
         // EnumImageSetting is paired with a string value type, the same type that
         // IsIrCutFilterSetToAuto compares against "auto".
         return imageSettingViewModelProvider.Provide(
            new ImageSettingViewModelParameter<EnumImageSetting, string>(
               paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
               name: Resources.DayAndNight_IrCutFilter,
               imageSetting: settings.IrcutFilter,
               listenToParameterChanges: false));
      }

      public IntegerImageSettingViewModel ProvideNightThresholdViewModel(
         DayAndNightSettings settings)
      {
         // Integer settings use int? as the value type in the parameter, unlike the string used
         // for the filter. Both view models share one change handler instance.
         return imageSettingViewModelProvider.Provide(
            new ImageSettingViewModelParameter<IntegerImageSetting, int?>(
               paramImageSettingsChangedHandler: paramImageSettingsChangedHandler,
               name: Resources.DayAndNight_NightThreshold,
               imageSetting: settings.NightThreshold,
               listenToParameterChanges: false));
      }
   }
}
