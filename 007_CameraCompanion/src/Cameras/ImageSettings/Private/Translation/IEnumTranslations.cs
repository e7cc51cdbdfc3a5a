/*
 * Pairs an image setting name with a read-only string-to-string translation map.
 */
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using System.Collections.Generic;

namespace CameraCompanion.Cameras.ImageSettings.Private.Translation
{
    internal interface IEnumTranslations
    {
        string ImageSettingName { get; }

        IReadOnlyDictionary<string, string> Translations { get; }
    }
}
