/*
 * Holds fixed tables from raw maximum shutter and maximum gain values to display labels, and uses
 * them two ways. GetMaxShutterValues and GetMaxGainValues keep the table keys that fall inside an
 * integer setting's minimum and maximum. The two lookup methods turn one raw value into its label,
 * returning null for any value not in the table.
 */
using System.Collections.Generic;
using System.Linq;
using CameraCompanion.Cameras.ImageSettings.Private.SettingTypes;
using Common.Extensions;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.Exposure
{
    internal static class KnownExposureValues
    {
        /// <summary>
        /// Keys are exposure times in microseconds and labels are the same time in seconds, so 8333
        /// shows as "1/120" and 1000000 as "1".
        /// </summary>
        private static readonly IDictionary<int, string> KnownMaxShutterValues = new Dictionary<int, string> // microseconds
                {
            { 15, "1/66500" },
                    { 20, "1/50000" },
            { 31, "1/32500" },
                    { 40, "1/25000" },
            { 50, "1/20000" },
                    { 100, "1/10000" },
            { 200, "1/5000" },
                    { 250, "1/4000" },
            { 500, "1/2000" },
                    { 1000, "1/1000" },
            { 2000, "1/500" },
                    { 4000, "1/250" },
            { 8333, "1/120" },
                    { 10000, "1/100" },
            { 16666, "1/60" },
                    { 20000, "1/50" },
            { 33333, "1/30" },
                    { 40000, "1/25" },
            { 66667, "1/15" },
                    { 83333, "1/12" },
            { 100000, "1/10" },
                    { 166666, "1/6" },
            { 200000, "1/5" },
                    { 250000, "1/4" },
            { 500000, "1/2" },
                    { 1000000, "1" },
            { 2000000, "2" },
        };

        /// <summary>
        /// Keys are the values compared against the setting's bounds, and labels are the decibel
        /// text. The steps are not evenly spaced: 29, not 28, shows as "12".
        /// </summary>
        private static readonly IDictionary<int, string> KnownMaxGainValues = new Dictionary<int, string> // dB
                {
            { 0,  "0" },
            { 7,  "3" },
            { 14, "6" },
            { 21, "9" },
            { 29, "12" },
            { 36, "15" },
            { 43, "18" },
            { 50, "21" },
            { 57, "24" },
            { 64, "27" },
            { 71, "30" },
            { 79, "33" },
            { 86, "36" },
            { 93, "39" },
            { 100, "42" },
        };

        public static IReadOnlyList<int> GetMaxShutterValues(IntegerImageSetting maxShutterImageSetting)
        {
            return GetValuesWithinBound(KnownMaxShutterValues, maxShutterImageSetting);
        }

        public static IReadOnlyList<int> GetMaxGainValues(IntegerImageSetting maxGainImageSetting)
        {
            return GetValuesWithinBound(KnownMaxGainValues, maxGainImageSetting);
        }

        public static string ToMaxGainNiceValue(int maxGain)
        {
            // Only exact table keys match, so ToMaxGainNiceValue(29) returns "12" while
            // ToMaxGainNiceValue(30) returns null.
            if (!KnownMaxGainValues.ContainsKey(maxGain))
            {
                return null;
            }

            return KnownMaxGainValues[maxGain];
        }

        public static string ToMaxShutterNiceValue(int maxShutter)
        {
            // Same exact-key rule: 16666 gives "1/60" and 16667 gives null.
            if (!KnownMaxShutterValues.ContainsKey(maxShutter))
            {
                return null;
            }

            return KnownMaxShutterValues[maxShutter];
        }

        private static IReadOnlyList<int> GetValuesWithinBound(IDictionary<int, string> knownValues, IntegerImageSetting integerImageSetting)
        {
            // Only keys are filtered and returned; labels come separately from the lookup methods.
            // For example, shutter bounds of 1000 to 33333 keep 1000, 2000, 4000, 8333, 10000,
            // 16666, 20000 and 33333.
            IEnumerable<int> filteredValues =
                from value in knownValues.Keys
                where IsWithingBounds(value, integerImageSetting)
                select value;

            return filteredValues.ToReadOnlyList();
        }

        private static bool IsWithingBounds(int? value, IntegerImageSetting integerImageSetting)
        {
            // Both bounds are inclusive. The comparisons are on int?, so if either bound is null
            // the test is false and the value is dropped.
            return integerImageSetting.MinimumValue <= value && value <= integerImageSetting.MaximumValue;
        }
    }
}
