/*
 * Returns opacity 1.0 when every bool input is true and 0.0 otherwise. Non-bool inputs are
 * skipped; null input, input without bools, or a non-double target returns UnsetValue.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
namespace CameraCompanion.Common.UI.Converters
{
	internal class ManyBoolToOpacityConverter : OneWayMultiValueConverter
	{
		public override object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			bool[] bools = values?.OfType<bool>().ToArray();
			if (values == null || bools.IsEmpty() || targetType != typeof(double))
				return DependencyProperty.UnsetValue;

			return bools.All(b => b) ? 1.0 : 0.0;
		}
	}
}
