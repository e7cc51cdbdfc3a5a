using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Telvonex.Core.Logging;
using CameraCompanion.Common.UI.Converters;

namespace CameraCompanion.Cameras.ImageSettings.Private.Groups.PrivacyMask.Converter
{
    /// <summary>
    /// Converter for the color value for the mask settings. The
    /// settings value is parsed to a SolidColorBrush.
    /// </summary>
    internal sealed class MaskColorConverter : OneWayValueConverter
    {
        private const string BlurredColorName = "blurred";
        private const string GrayColorName = "grey";
        private readonly BrushConverter brushConverter = new BrushConverter();

        /// <summary>
        /// Gets or sets the color to use for blurred mask values.
        /// </summary>
        public SolidColorBrush BlurredBrush
        {
            get; set;
        } = Brushes.Transparent;

        /// <summary>
        /// Gets or sets the color to use for "unknown" color values.
        /// </summary>
        public SolidColorBrush DefaultBrush
        {
            get; set;
        } = Brushes.Black;

        /// <summary>
        /// Returns Binding.DoNothing for non-string input, the device's "blurred" and "grey" names
        /// map to fixed brushes, and any other string goes through BrushConverter.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is string stringValue))
            {
                return Binding.DoNothing;
            }

            // The names are compared ordinally, so "Blurred" or "gray" skip these branches and
            // fall through to BrushConverter.
            if (stringValue.Equals(BlurredColorName, StringComparison.Ordinal))
            {
                return BlurredBrush;
            }

            if (stringValue.Equals(GrayColorName, StringComparison.Ordinal))
            {
                return Brushes.Gray;
            }

            // A value BrushConverter cannot parse, such as an unknown colour name, ends up as
            // DefaultBrush rather than failing the binding.
            try
            {
                // The cast assumes a colour string gives a SolidColorBrush; a non-solid result
                // would throw inside the try and also yield DefaultBrush.
                var brush = (SolidColorBrush)brushConverter.ConvertFromString(stringValue);
                return brush ?? Binding.DoNothing;
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Unable to convert image setting color value {stringValue} to brush.");
                return DefaultBrush;
            }
        }
    }
}
