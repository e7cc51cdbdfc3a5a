/*
 * Maps raw white balance values to localized display labels, under the setting's localized name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using CameraCompanion.Cameras.ImageSettings.Private.Translation;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Appearance
{
    class WhiteBalanceTranslations : IEnumTranslations
    {
        public string ImageSettingName => Properties.Resources.AppearanceSetting_WhiteBalance;

        /// <summary>
        /// The expression body builds a new dictionary on every read, so each caller gets a fresh
        /// read-only copy. Lookup uses the default case-sensitive string comparison, so a value
        /// such as Auto, or an unlisted mode such as fixed_outdoor3, finds no entry.
        /// </summary>
        public IReadOnlyDictionary<string, string> Translations => new ReadOnlyDictionary<string, string>(
            new Dictionary<string, string>
            {
                {"auto", Properties.Resources.KnownWhiteBalanceValues_Automatic},
                {"auto_wide", Properties.Resources.KnownWhiteBalanceValues_AutomaticWide},
                {"auto_outdoor", Properties.Resources.KnownWhiteBalanceValues_AutomaticOutdoor},
                {"manual", Properties.Resources.KnownWhiteBalanceValues_Manual},
                {"hold", Properties.Resources.KnownWhiteBalanceValues_HoldCurrent},
                {"fixed_outdoor1", Properties.Resources.KnownWhiteBalanceValues_FixedOutdoor1},
                {"fixed_outdoor2", Properties.Resources.KnownWhiteBalanceValues_FixedOutdoor2},
                {"fixed_indoor", Properties.Resources.KnownWhiteBalanceValues_FixedIndoor},
                {"fixed_fluor1", Properties.Resources.KnownWhiteBalanceValues_FixedFluorescent1},
                {"fixed_fluor2", Properties.Resources.KnownWhiteBalanceValues_FixedFluorescent2}
            }
        );
    }
}
