/*
 * Maps the privacy mask colour values the camera uses to localized labels for the mask window
 * colour setting.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CameraCompanion.Cameras.ImageSettings.Private.Translation;
using CameraCompanion.Properties;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask
{
   internal sealed class ColorTranslations : IEnumTranslations
   {
      public string ImageSettingName => Resources.PrivacyMaskSettings_MaskWindowColor;

      public IReadOnlyDictionary<string, string> Translations
      {
         get
         {
            // The camera key is spelled "grey" while its label comes from the Gray resource, and
            // "blurred" sits alongside the plain colours. A new read-only dictionary is built on
            // each get.
            var translations = new Dictionary<string, string>
            {
               { "black", Resources.KnownPrivacyMaskColors_Black },
               { "grey", Resources.KnownPrivacyMaskColors_Gray },
               { "white", Resources.KnownPrivacyMaskColors_White },
               { "red", Resources.KnownPrivacyMaskColors_Red },
               { "blurred", Resources.KnownPrivacyMaskColors_Blurred },
            };

            return new ReadOnlyDictionary<string, string>(translations);
         }
      }
   }
}
