/*
 * Wraps a Color in a new SolidColorBrush; any other input returns Binding.DoNothing, which leaves
 * the target unchanged.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
namespace CameraCompanion.Common.UI.Converters
{
	internal sealed class ColorToSolidColorBrushConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value is Color color ? new SolidColorBrush(color) : Binding.DoNothing;
	}
}
