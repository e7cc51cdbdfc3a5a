/*
 * Maps the flicker control values the camera uses to localized labels for the setting named by
 * ImageSettingName. It covers automatic and manual modes, flicker-free and flicker-reduced modes
 * at 50 and 60 Hz, and holding the current state.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CameraCompanion.Cameras.ImageSettings.Private.Translation;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
   internal class FlickerControlTranslations : IEnumTranslations
   {
      public string ImageSettingName => Resources.ExposureSetting_FlickerControl;

      public IReadOnlyDictionary<string, string> Translations
      {
         get
         {
            // Seven known values; a camera value missing from these keys has no label here. A
            // fresh dictionary is built on every get and wrapped read-only.
            IDictionary<string, string> translations = new Dictionary<string, string>
            {
               { "auto", Resources.KnownFlickerControlValues_Automatic },
               { "manual", Resources.KnownFlickerControlValues_Manual },
               { "flickerfree50", Resources.KnownFlickerControlValues_FlickerFree50Hz },
               { "flickerfree60", Resources.KnownFlickerControlValues_FlickerFree60Hz },
               { "flickerreduced50", Resources.KnownFlickerControlValues_FlickerReduced50Hz },
               { "flickerreduced60", Resources.KnownFlickerControlValues_FlickerReduced60Hz },
               { "hold", Resources.KnownFlickerControlValues_HoldCurrent },
            };

            return new ReadOnlyDictionary<string, string>(translations);
         }
      }
   }
}
