/*
 * Maps the IR cut filter values the camera uses to localized display labels for the setting named
 * by ImageSettingName.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CameraCompanion.Cameras.ImageSettings.Private.Translation;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.DayAndNight
{
   internal class IrCutFilterTranslations : IEnumTranslations
   {
      public string ImageSettingName => Resources.DayAndNight_IrCutFilter;

      public IReadOnlyDictionary<string, string> Translations
      {
         get
         {
            // Camera value "yes" shows as On and "no" as Off. The "auto" key is the value the
            // control view model tests for. A new dictionary is built on every get, so callers
            // never share or alter one instance.
            var validValues = new Dictionary<string, string>
            {
               { "auto", Resources.KnownIrCutFilterValues_Auto },
               { "yes", Resources.KnownIrCutFilterValues_On },
               { "no", Resources.KnownIrCutFilterValues_Off },
            };

            return new ReadOnlyDictionary<string, string>(validValues);
         }
      }
   }
}
