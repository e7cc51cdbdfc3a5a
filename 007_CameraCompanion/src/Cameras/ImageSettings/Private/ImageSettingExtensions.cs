/*
 * Converts image settings between kinds so they can be shown with a different control: strings and
 * integers become enum settings with a fixed list of permitted values, and enum or other settings
 * become boolean ones. The public converters validate their arguments, choose the value to show,
 * and funnel into the private generic ToEnumImageSetting or into ToBoolImageSetting, which build
 * the result from the source's string representations. An unsupported source always yields an
 * unsupported result that keeps only the parameter path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Contracts;
using Common.Extensions;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using EnumImageSetting = CameraCompanion.Cameras.ImageSettings.Private.SettingTypes.EnumImageSetting;
using BoolImageSetting = CameraCompanion.Cameras.ImageSettings.Private.SettingTypes.BoolImageSetting;
using IntegerImageSetting = CameraCompanion.Cameras.ImageSettings.Private.SettingTypes.IntegerImageSetting;
using StringImageSetting = CameraCompanion.Cameras.ImageSettings.Private.SettingTypes.StringImageSetting;

namespace CameraCompanion.Cameras.ImageSettings.Private
{
    internal static class ImageSettingExtensions
    {
        private const bool Supported = true;
        private const bool NotSupported = false;

        // Converts string values that are to be represented in a combo box as an enum.
        public static EnumImageSetting ToEnumImageSetting(
            this StringImageSetting source,
            IReadOnlyList<string> permittedValues,
            Func<string, string> toNiceValue,
            bool currentValueAutomaticallyAllowed = true)
        {
            source.RequiresNotNull(nameof(source));
            permittedValues.RequiresNotNull(nameof(permittedValues));
            toNiceValue.RequiresNotNull(nameof(toNiceValue));

            var value = source.Value;
            var tentativePermittedValues = new HashSet<string>(permittedValues);
            // When allowed, a non-blank current value joins the permitted set so the combo box can
            // still show it, e.g. permitted 50Hz and 60Hz with current value auto gives three
            // options and keeps auto; a blank value missing from the list is replaced by whichever
            // entry the set enumerates first, or null if it is empty. With the flag off the value
            // is kept even if not permitted.
            if (currentValueAutomaticallyAllowed)
            {
                if (!string.IsNullOrWhiteSpace(value)) tentativePermittedValues.Add(value);
                else if (!permittedValues.Contains(value)) value = tentativePermittedValues.FirstOrDefault();
            }

            // The hash set becomes the option list, so duplicates collapse and the order is the
            // set's enumeration order, which HashSet does not promise to match permittedValues.
            return source.ToEnumImageSetting(
                tentativePermittedValues,
                value,
                toNiceValue);
        }

        // Converts integer values that are to be represented in a combo box as an enum (discrete values for the otherwise continuous values).
        public static EnumImageSetting ToEnumImageSetting(
            this IntegerImageSetting source,
            IReadOnlyList<int> permittedValues,
            Func<int, string> toNiceValue)
        {
            source.RequiresNotNull(nameof(source));
            permittedValues.RequiresNotNull(nameof(permittedValues));
            toNiceValue.RequiresNotNull(nameof(toNiceValue));

            // Snaps the current value to the nearest permitted one, treating null as 0; OrderBy is
            // stable, so ties go to the earlier entry. Example: value 7 with permitted 0, 5, 10
            // gives distances 7, 2, 3 and picks 5. An empty list yields 0.
            var newValue = permittedValues
                .OrderBy(value => Math.Abs((source.Value ?? 0) - value))
                .FirstOrDefault();

            // Values are lifted to int? so the setting's own string representation is used for
            // stored strings, and toNiceValue sees a null as 0.
            return source.ToEnumImageSetting<IntegerImageSetting, int?>(
                permittedValues.Select(i => (int?) i),
                newValue,
                i => toNiceValue(i ?? 0));
        }
        /// <summary>
        /// Becomes a boolean only when both option strings are among the enum's stored values;
        /// otherwise the result is unsupported even if the source is supported.
        /// </summary>
        public static BoolImageSetting EnumToBoolImageSetting(
            this EnumImageSetting source,
            string trueValue,
            string falseValue)
        {
            source.RequiresNotNull(nameof(source));
            trueValue.RequiresNotNullOrWhiteSpace(nameof(trueValue));
            falseValue.RequiresNotNullOrWhiteSpace(nameof(falseValue));

            return
                source.EnumValues.Contains(value => value.Value == trueValue) &&
                source.EnumValues.Contains(value => value.Value == falseValue)
                    ? source.ToBoolImageSetting(trueValue, falseValue)
                    : new BoolImageSetting(NotSupported, source.ParameterPath);
        }

        /// <summary>
        /// The boolean is true only when the current value equals trueValue; any other value,
        /// including one matching neither option, reads as false. A supported source needs a
        /// non-null Value, since Equals is called on it. Both option strings come from the source's
        /// GetStringRepresentation.
        /// </summary>
        public static BoolImageSetting ToBoolImageSetting<T>(
            this ImageSetting<T> source,
            T trueValue,
            T falseValue)
        {
            source.RequiresNotNull(nameof(source));

            return !source.IsSupported
                ? new BoolImageSetting(NotSupported, source.ParameterPath)
                : new BoolImageSetting(
                    Supported,
                    source.ParameterPath,
                    source.Value.Equals(trueValue),
                    source.GetStringRepresentation(trueValue),
                    source.GetStringRepresentation(falseValue));
        }

        /// <summary>
        /// Each option's stored string is the source's string representation of a permitted value
        /// and its label comes from toNiceValue; the current value is newValue's representation.
        /// The option list is built before the support check, so toNiceValue runs even for
        /// unsupported sources.
        /// </summary>
        private static EnumImageSetting ToEnumImageSetting<TSetting, TValue>(
            this TSetting source,
            IEnumerable<TValue> permittedValues,
            TValue newValue,
            Func<TValue, string> toNiceValue) where TSetting : ImageSetting<TValue>
        {
            var values = permittedValues.Select(i => new EnumImageSettingValue(
                source.GetStringRepresentation(i),
                toNiceValue(i))).ToReadOnlyList();

            return !source.IsSupported
                ? new EnumImageSetting(NotSupported, source.ParameterPath)
                : new EnumImageSetting(
                    Supported,
                    source.ParameterPath,
                    source.GetStringRepresentation(newValue),
                    values);
        }
    }
}
