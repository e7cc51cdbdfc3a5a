using System;
using System.Globalization;
using System.Windows;

namespace CameraCompanion.Common.UI.Converters
{
	/// <summary>
	/// Adds the numeric parameter to a double and clamps the result at zero, e.g. 10 with "-15"
	/// gives 0.
	/// </summary>
	public class PositiveOffsetValueConverter : OneWayValueConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (!(value is double x)) return DependencyProperty.UnsetValue;

			// The parameter is parsed with the invariant culture, so "0.5" reads the same in cultures
			// that use a decimal comma.
			return !double.TryParse(parameter?.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out var y)
				? DependencyProperty.UnsetValue
				: Math.Max(0, x + y);
		}
	}
}
