using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace CameraCompanion.Common.UI.Converters
{
    /// <summary>Provides a value converter for converting text to UI Automation friendly name.</summary>
    internal class AutomationIdNameConverter : OneWayValueConverter
    {
        /// <summary>The white space regex.</summary>
        private static readonly Regex WhiteSpaceRegex = new Regex(@"\s+");

        /// <summary>
        /// Converts a text into lower case text where whitespaces are replaced with _.
        /// </summary>
        /// <param name="value">The target value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The conversion parameter.</param>
        /// <param name="culture">The explicit culture.</param>
        /// <returns>The source value.</returns>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Underscores are removed first and each run of whitespace then becomes one
            // underscore, before the text is lowercased. For example, "Device  A_1" becomes
            // "device_a1". Null gives an empty string.
            return WhiteSpaceRegex.Replace(value?.ToString().Replace("_", "") ?? "", "_").ToLowerInvariant();
        }
    }
}
