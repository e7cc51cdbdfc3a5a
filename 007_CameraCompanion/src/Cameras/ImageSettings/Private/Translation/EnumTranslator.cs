/*
 * Relabels enum values using the first translation table registered for the setting's name, keyed
 * by stored value. Values without an entry, and every value when no table matches, come back
 * unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Common.Extensions;
using EnumImageSettingValue = CameraCompanion.Cameras.ImageSettings.Private.SettingTypes.EnumImageSettingValue;

namespace CameraCompanion.Cameras.ImageSettings.Private.Translation
{
    internal class EnumTranslator : IEnumTranslator
    {
        private readonly IEnumerable<IEnumTranslations> translations;

        public EnumTranslator(IEnumerable<IEnumTranslations> translations)
        {
            this.translations = translations;
        }

        public IReadOnlyList<EnumImageSettingValue> GetTranslatedEnumImageSettingValues(string imageSettingName, IReadOnlyList<EnumImageSettingValue> values)
        {
            // Only the first table whose name matches is used; a matching table with a null
            // dictionary counts as no match.
            var translationDictionary = translations.FirstOrDefault(t => t.ImageSettingName == imageSettingName)?.Translations;
            return translationDictionary == null
                ? values
                : values.Select(v => GetTranslatedValue(v, translationDictionary)).ToReadOnlyList();
        }

        private static EnumImageSettingValue GetTranslatedValue(EnumImageSettingValue value, IReadOnlyDictionary<string, string> enumTranslations)
        {
            // Only the label is replaced, so equality, which compares stored values, is
            // unaffected.
            return !enumTranslations.TryGetValue(value.Value, out var translation)
                ? value
                : new EnumImageSettingValue(value.Value, translation);
        }
    }
}
