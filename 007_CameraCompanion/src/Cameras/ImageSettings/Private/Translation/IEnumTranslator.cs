/*
 * Returns a setting's enum values translated, given the setting's name and its raw values as
 * read-only lists.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using System.Collections.Generic;

namespace CameraCompanion.Cameras.ImageSettings.Private.Translation
{
    internal interface IEnumTranslator
    {
        IReadOnlyList<EnumImageSettingValue> GetTranslatedEnumImageSettingValues(
            string imageSettingName, IReadOnlyList<EnumImageSettingValue> values);
    }
}
