/*
 * Read-only pair holding the parsed IR cut filter and night threshold settings of one image
 * source, created by the parser and read by the view model provider.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class DayAndNightSettings
   {
      public DayAndNightSettings(EnumImageSetting ircutFilter, IntegerImageSetting nightThreshold)
      {
         IrcutFilter = ircutFilter;
         NightThreshold = nightThreshold;
      }

      public EnumImageSetting IrcutFilter { get; }

      public IntegerImageSetting NightThreshold { get; }
   }
}
