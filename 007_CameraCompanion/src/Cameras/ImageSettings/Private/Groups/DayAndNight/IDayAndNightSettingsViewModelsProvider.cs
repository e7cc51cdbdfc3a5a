/*
 * Builds the IR cut filter view model as an enum and the night threshold as an integer, both from
 * DayAndNightSettings.
 */
using CameraCompanion.Cameras.ImageSettings.Private.Controls;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
    internal interface IDayAndNightSettingsViewModelsProvider
    {
        EnumImageSettingViewModel ProvideIrCutFilterViewModel(DayAndNightSettings settings);
        IntegerImageSettingViewModel ProvideNightThresholdViewModel(DayAndNightSettings settings);
    }
}
