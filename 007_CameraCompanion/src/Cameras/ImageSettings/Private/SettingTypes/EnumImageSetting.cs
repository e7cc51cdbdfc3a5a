/*
 * A string setting restricted to a list of stored-value and label pairs, plus an extension that
 * rebuilds such a setting with new labels. Properties are get-only, so relabelling copies the
 * support flag, path, current value and stored values into a new instance and changes only the
 * labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Common.Extensions;

namespace CameraCompanion.Cameras.ImageSettings.Private.SettingTypes
{
    internal class EnumImageSetting : StringImageSetting
    {
        public EnumImageSetting(
            bool isSupported,
            string parameterPath,
            string value = null,
            IReadOnlyList<EnumImageSettingValue> enumValues = null
        ) : base(isSupported, parameterPath, value)
        {
            // A missing list becomes an empty one, so EnumValues is never null.
            EnumValues = enumValues ?? new List<EnumImageSettingValue>();
        }

        public IReadOnlyList<EnumImageSettingValue> EnumValues { get; }
    }

    internal static class EnumImageSettingExtensions
    {
        public static EnumImageSetting WithTransformedNiceValues(
            this EnumImageSetting source,
            Func<string, string> niceValueToNewNiceValueMap)
        {
            source.RequiresNotNull(nameof(source));
            niceValueToNewNiceValueMap.RequiresNotNull(nameof(niceValueToNewNiceValueMap));

            // The map receives each current label, not the stored value: mapping label Auto to
            // AUTO leaves stored auto untouched, and the current Value is carried over unchanged.
            var values = source.EnumValues.Select(enumValue => enumValue.WithNiceValue(niceValueToNewNiceValueMap));
            return new EnumImageSetting(source.IsSupported, source.ParameterPath, source.Value, values.ToReadOnlyList());
        }

        private static EnumImageSettingValue WithNiceValue(
            this EnumImageSettingValue enumValue,
            Func<string, string> niceValueToNewNiceValueMap)
        {
            return new EnumImageSettingValue(enumValue.Value, niceValueToNewNiceValueMap(enumValue.NiceValue));
        }
    }
}
