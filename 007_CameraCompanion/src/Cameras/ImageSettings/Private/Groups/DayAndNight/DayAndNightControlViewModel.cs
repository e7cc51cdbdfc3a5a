/*
 * Presents the day-and-night image settings group. The base class parses the settings, and the
 * constructor asks the provider for two view models built from them: one for the IR cut filter and
 * one for the night threshold. A change on the filter view model re-raises notifications for every
 * property, so derived state stays current.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class DayAndNightControlViewModel : ImageSettingsGroupViewModelBase<DayAndNightSettings>
   {
      public DayAndNightControlViewModel(
         ImageSettingsGroupParameters groupParameters,
         DayAndNightSettingsParser parser,
         IDayAndNightSettingsViewModelsProvider provider)
         : base(groupParameters, parser)
      {
         IrCutFilter = provider.ProvideIrCutFilterViewModel(ImageSettings);
         NightThreshold = provider.ProvideNightThresholdViewModel(ImageSettings);

         // IsIrCutFilterSetToAuto is computed and raises no event of its own, so any change on the
         // filter view model refreshes all bindings. NightThreshold changes are not hooked this
         // way.
         IrCutFilter.PropertyChanged += (sender, args) => NotifyAllPropertiesChanged();
      }

      public override string Name => Resources.ImageSettings_DayAndNight;

      public override string TabSelectionAutomationId => "day_and_night_tab";

      public override ImageSettingsGroup ImageSettingsGroup => ImageSettingsGroup.DayAndNight;

      /// <summary>
      /// The constant is on the left, so a null Value simply compares unequal and an unset filter
      /// reads as not auto.
      /// </summary>
      public bool IsIrCutFilterSetToAuto => "auto" == IrCutFilter.Value;

      public EnumImageSettingViewModel IrCutFilter { get; }

      public IntegerImageSettingViewModel NightThreshold { get; }
   }
}
